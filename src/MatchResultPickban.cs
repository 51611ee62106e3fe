/*
 * Shows one picked or banned champion portrait in a match result.
 */
using UnityEngine;
using UnityEngine.UI;

public class MatchResultPickban : MonoBehaviour
{
    public Image Face;

    public void Init(Sprite face)
    {
        Face.sprite = face;
    }
}
