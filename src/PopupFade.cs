/*
 * Slides Window up 20 units while fading it in, and reverses the motion to fade it out. Start
 * records the resting position, so it must run before either effect. Each effect first stops
 * running coroutines and snaps to its own start state, so an interrupted fade restarts cleanly.
 * The off effect deactivates the object once it has faded out completely.
 */
using System.Collections;
using Syvovan.UI;
using UnityEngine;

public class PopupFade : FocusEffect
{
    public RectTransform Window;

    private Vector2 Pos;

    private Vector2 Down;

    public void Start()
    {
        Pos = Window.anchoredPosition;
        Down = Pos;
        Down.y -= 20;
    }

    public override void OnEffect()
    {
        StopAllCoroutines();
        Window.anchoredPosition = Down;
        Window.GetComponent<CanvasGroup>().alpha = 0;
        StartCoroutine(OnRoutine());
    }

    private IEnumerator OnRoutine()
    {
        yield return UIAnimations.Ease(0, 1, EasingFunction.Ease.EaseOutQuad, 0.2f, (r) => {
            Window.anchoredPosition = Vector2.Lerp(Down, Pos, r);
            Window.GetComponent<CanvasGroup>().alpha = r;
        });
        // Sets the exact end values whatever the last eased sample was.
        Window.anchoredPosition = Pos;
        Window.GetComponent<CanvasGroup>().alpha = 1;
    }

    public override void OffEffect()
    {
        StopAllCoroutines();
        Window.anchoredPosition = Pos;
        Window.GetComponent<CanvasGroup>().alpha = 1;
        StartCoroutine(OffRoutine());
    }

    private IEnumerator OffRoutine()
    {
        yield return UIAnimations.Ease(1, 0, EasingFunction.Ease.EaseInQuad, 0.2f, (r) => {
            // The ratio runs from 1 to 0 here, so the lerp moves from Pos down to Down.
            Window.anchoredPosition = Vector2.Lerp(Down, Pos, r);
            Window.GetComponent<CanvasGroup>().alpha = r;
        });
        Window.anchoredPosition = Down;
        Window.GetComponent<CanvasGroup>().alpha = 0;
        gameObject.SetActive(false);
    }
}
