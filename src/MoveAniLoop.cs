/*
 * On each enable, starts a coroutine that eases this RectTransform's anchored position from From
 * to To over Time seconds, then restarts from From without end.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using Syvovan.UI;

public class MoveAniLoop : MonoBehaviour {
    public Vector2 From;

    public Vector2 To;

    public float Time;

    public EasingFunction.Ease Type;
    
    private void OnEnable() {
        StartCoroutine(MoveRoutine());
    }

    private IEnumerator MoveRoutine() {
        while(true) {
            yield return UIAnimations.Ease(From, To, Type, Time, (v) => {
                GetComponent<RectTransform>().anchoredPosition = v;
            });
        }
    }
}
