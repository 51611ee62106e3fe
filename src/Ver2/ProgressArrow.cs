/*
 * Loops a nudge animation on the arrow while its UI element is hovered; each pass eases it from x
 * -15 to 0 over 0.8 s. When the hover ends, the coroutine is stopped and the arrow snaps back to
 * the origin.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Ver2 {
    public class ProgressArrow : MonoBehaviour {
        private IEnumerator AniRoutine;

        public void Update() {
            // A null AniRoutine means nothing is running, so a hover starts exactly one coroutine.
            if((GetComponent<Syvovan.UI.UIElement>().State == Syvovan.UI.UIState.Hover) && AniRoutine == null) {
                AniRoutine = RunAni();
                StartCoroutine(AniRoutine);
            }

            else if ((GetComponent<Syvovan.UI.UIElement>().State != Syvovan.UI.UIState.Hover) && AniRoutine != null) {
                StopCoroutine(AniRoutine);

                GetComponent<RectTransform>().anchoredPosition = Vector2.zero;
                AniRoutine = null;
            }
        }

        private IEnumerator RunAni() {
            while(true) {
                yield return UIAnimations.Ease(new Vector3(-15, 0, 0), new Vector3(0, 0, 0), EasingFunction.Ease.EaseOutQuart, 0.8f,
                    v => GetComponent<RectTransform>().anchoredPosition = v);
            }
        }
    }
}
