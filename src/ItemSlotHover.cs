/*
 * Each time the object is enabled, it jumps to 1.2 scale and eases back to 1 over 0.4 seconds with
 * an exponential ease-out.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class ItemSlotHover : MonoBehaviour
{
    public void OnEnable()
    {
        transform.localScale = new Vector3(1.2f, 1.2f, 1.2f);
        StartCoroutine(UIAnimations.Ease(
            1.2F,
            1F,
            EasingFunction.Ease.EaseOutExpo,
            0.4F,
            (v) =>
        {
            transform.localScale = new Vector3(v, v, v);
        }
        ));
    }

}
