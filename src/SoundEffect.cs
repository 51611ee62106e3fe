/*
 * Plays the clip named by SfxName from Config on this object's AudioSource once it starts.
 */
using UnityEngine;
using UnityEngine.UI;

public class SoundEffect : MonoBehaviour
{
	public Config Config;
    public string SfxName;

    public void Start()
    {
        StartCoroutine(Config.GetClip(SfxName).Play(GetComponent<AudioSource>()));
    }
}
