/*
 * Every overload wraps the caller's render callback in a lambda that maps Run's eased ratio r onto
 * from + (to - from) * r, so Run alone handles timing. Run is an iterator, so nothing happens
 * until the returned IEnumerator is stepped, normally by Unity's StartCoroutine, which resumes it
 * once per frame.
 */
using System.Collections;
using UnityEngine;

/// <summary>
/// Coroutine tweens: each frame the eased value from "from" to "to" is handed to the callback,
/// ending exactly on "to" after the given seconds.
/// </summary>
public static class UIAnimations
{
    public delegate void Render<T>(T value);

    static IEnumerator Run(EasingFunction.Ease ease, float seconds, Render<float> ratio)
    {
        var f = EasingFunction.GetEasingFunction(ease);
        float t = 0;
        // With seconds at 0 or below, the loop is skipped and only the final value is rendered, so
        // t / seconds is never divided by zero.
        while (t < seconds)
        {
            // Curves such as EaseOutBack return ratios above 1 mid-way, so the rendered value can
            // pass "to" before it settles.
            ratio(f(0, 1, t / seconds));
            yield return null;
            t += Time.deltaTime;
        }
        ratio(1);
    }

    public static IEnumerator Ease(float from, float to, EasingFunction.Ease ease, float seconds, Render<float> render)
    {
        return Run(ease, seconds, r => render(from + (to - from) * r));
    }

    public static IEnumerator Ease(Vector2 from, Vector2 to, EasingFunction.Ease ease, float seconds, Render<Vector2> render)
    {
        return Run(ease, seconds, r => render(from + (to - from) * r));
    }

    public static IEnumerator Ease(Vector3 from, Vector3 to, EasingFunction.Ease ease, float seconds, Render<Vector3> render)
    {
        return Run(ease, seconds, r => render(from + (to - from) * r));
    }

    public static IEnumerator Move(RectTransform rect, Vector2 from, Vector2 to, EasingFunction.Ease ease, float seconds = 0.5f)
    {
        return Ease(from, to, ease, seconds, p => rect.anchoredPosition = p);
    }
}
