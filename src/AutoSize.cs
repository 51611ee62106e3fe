/*
 * Every frame, sets this RectTransform's size to Target's sizeDelta plus padding on both sides.
 * For example, a Target 100 wide with XPadding 5 gives a width of 110.
 */
using UnityEngine;

public class AutoSize : MonoBehaviour {
    public RectTransform Target;

    public float XPadding;
    public float YPadding;
    
    void Update() {
        UpdateSize();
    }

    void LateUpdate() {
        UpdateSize();
    }

    void UpdateSize() {
        var rect = GetComponent<RectTransform>();
        var size = Target.sizeDelta;
        size.x += XPadding * 2;
        size.y += YPadding * 2;
        rect.sizeDelta = size;
    }
}
