/*
 * Fills a stadium card with an athlete's look and name and, unless animation is turned off,
 * unfolds it from zero height to its full height with an exponential ease-out over 0.6 seconds.
 */
using System.Collections;
using UnityEngine;

public class StadiumCard : MonoBehaviour
{
    public Ver2.MemberLook Look;
    public I18nLabel Name;

    public void Run(Athlete athlete, bool ani = true)
    {
        Look.Init(athlete);
        Name.text = athlete.Name;

        // Without animation the card is left with its current size and active state.
        if(!ani)
        {
            return;
        }

        gameObject.SetActive(true);
        // The full height is read before the height is collapsed to zero, since it is the target
        // of the unfold.
        var height = GetComponent<RectTransform>().rect.height;
        var rect = GetComponent<RectTransform>();
        rect.sizeDelta = new Vector2(rect.sizeDelta.x, 0);
        StartCoroutine(RunRoutine(height));
    }

    IEnumerator RunRoutine(float height)
    {
        var rt = GetComponent<RectTransform>();
        yield return UIAnimations.Ease(0, height, EasingFunction.Ease.EaseOutExpo, 0.6f,
            (h) => {
                rt.sizeDelta = new Vector2(rt.sizeDelta.x, h);
            });
    }
}
