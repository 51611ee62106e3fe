using UnityEngine;

/// <summary>
/// Keeps a list item right below the item above it (Up), so items that change height push the
/// ones after them down.
/// </summary>
public class ListAutoPosition : MonoBehaviour
{
    public RectTransform Up;

    void LateUpdate()
    {
        if (!Up)
            return;
        var rt = GetComponent<RectTransform>();
        rt.anchoredPosition = new Vector2(rt.anchoredPosition.x, Up.anchoredPosition.y - Up.rect.height);
    }
}
