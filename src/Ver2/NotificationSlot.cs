/*
 * A notification row that jumps to x 116, waits a delay set by its index, then eases to x 0 with
 * an elastic ease. If given a ParamBuilder, it refreshes both labels' parameters whenever the
 * builder's detector reports a change.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Ver2 {
    /// <summary>
    /// Pairs a change detector with a function producing new label parameters.
    /// NotificationSlot.Update calls Detect without a null check, so Detect must be set whenever a
    /// builder is assigned.
    /// </summary>
    public class ParamBuilder {
        public IChangeDetect Detect;
        public Build Builder;

        public delegate Dictionary<string, string> Build();
    }

    public class NotificationSlot : MonoBehaviour {
        public I18nLabel Title;
        public I18nLabel Contents;
        public ParamBuilder Builder;

        public void RunAni(int index) {
            // Each index step adds 0.2 s (44/220): index 2 waits 0.4 s.
            StartCoroutine(NotiAnimation(index * (44f/220)));
        }

        private IEnumerator NotiAnimation(float delay) {
            // Placed at x 116 before the wait so the row holds there until the ease starts; y is
            // kept as it was.
            GetComponent<RectTransform>().anchoredPosition = new Vector2(116f, GetComponent<RectTransform>().anchoredPosition.y);

            yield return new WaitForSeconds(delay);

            yield return UIAnimations.Ease(116f, 0f, EasingFunction.Ease.EaseOutElastic, 0.8f,
                (x) => GetComponent<RectTransform>().anchoredPosition = new Vector2(x, GetComponent<RectTransform>().anchoredPosition.y));
        }

        private void Update() {
            if(Builder == null) {
                return;
            }

            if(!Builder.Detect.IsChanged()) {
                return;
            }

            // The same parameters go to both the title and the contents.
            var param = Builder.Builder();
            Title.SetBuildParam(param);
            Contents.SetBuildParam(param);
        }
    }
}
