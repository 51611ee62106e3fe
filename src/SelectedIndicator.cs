using UnityEngine;

/// <summary>
/// The mark on a champion slot: while Used it shows the "used" look, otherwise the "selected"
/// one.
/// </summary>
public class SelectedIndicator : MonoBehaviour
{
    public bool Used;
    public GameObject UsedMark;
    public GameObject SelectedMark;

    void Update()
    {
        UsedMark.SetActive(Used);
        SelectedMark.SetActive(!Used);
    }
}
