using UnityEngine;

/// <summary>
/// An item that marks itself as chosen by showing its child named "Focused".
/// </summary>
public class SelectIndicator : MonoBehaviour
{
    public void Focus(bool focus)
    {
        transform.Find("Focused").gameObject.SetActive(focus);
    }
}
