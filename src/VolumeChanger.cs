/*
 * Sets the attached AudioSource's volume every frame from the saved preference under Key, read on
 * a 0 to 100 scale, so the default 50 gives 0.5.
 */
using UnityEngine;

public class VolumeChanger : MonoBehaviour
{
    public string Key;

    void Update()
    {
        GetComponent<AudioSource>().volume = FileHandler.GetPrefsFloat(Key, 50f) * 0.01f;
    }
}
