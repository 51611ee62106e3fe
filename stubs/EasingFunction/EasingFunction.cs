// Stands in for the EasingFunction library: the easing curves (Ease) that src passes to UIAnimations and
// GetEasingFunction, which returns a curve as a delegate f(start, end, t) for t in 0..1.
using System;

public static class EasingFunction
{
    /// <summary>
    /// Holds only some of the library's curves; among others, the Cubic, Sine and Bounce curves and
    /// Spring are missing.
    /// </summary>
    public enum Ease
    {
        Linear,
        EaseInQuad,
        EaseOutQuad,
        EaseOutQuart,
        EaseInQuint,
        EaseInOutQuint,
        EaseInExpo,
        EaseOutExpo,
        EaseInOutExpo,
        EaseOutCirc,
        EaseOutBack,
        EaseOutElastic,
    }

    public delegate float Function(float start, float end, float value);

    public static Function GetEasingFunction(Ease ease)
    {
        switch (ease)
        {
            case Ease.Linear: return Linear;
            case Ease.EaseInQuad: return EaseInQuad;
            case Ease.EaseOutQuad: return EaseOutQuad;
            case Ease.EaseOutQuart: return EaseOutQuart;
            case Ease.EaseInQuint: return EaseInQuint;
            case Ease.EaseInOutQuint: return EaseInOutQuint;
            case Ease.EaseInExpo: return EaseInExpo;
            case Ease.EaseOutExpo: return EaseOutExpo;
            case Ease.EaseInOutExpo: return EaseInOutExpo;
            case Ease.EaseOutCirc: return EaseOutCirc;
            case Ease.EaseOutBack: return EaseOutBack;
            case Ease.EaseOutElastic: return EaseOutElastic;
        }
        // An unlisted value throws here, whereas the library's GetEasingFunction returns null.
        throw new ArgumentOutOfRangeException(nameof(ease), ease, null);
    }

    public static float Linear(float start, float end, float value)
    {
        return start + (end - start) * value;
    }

    public static float EaseInQuad(float start, float end, float value)
    {
        return (end - start) * value * value + start;
    }

    public static float EaseOutQuad(float start, float end, float value)
    {
        return -(end - start) * value * (value - 2) + start;
    }

    public static float EaseOutQuart(float start, float end, float value)
    {
        value -= 1;
        return -(end - start) * (value * value * value * value - 1) + start;
    }

    public static float EaseInQuint(float start, float end, float value)
    {
        return (end - start) * value * value * value * value * value + start;
    }

    public static float EaseInOutQuint(float start, float end, float value)
    {
        float change = end - start;
        value *= 2;
        if (value < 1) return change * 0.5f * value * value * value * value * value + start;
        value -= 2;
        return change * 0.5f * (value * value * value * value * value + 2) + start;
    }

    public static float EaseInExpo(float start, float end, float value)
    {
        // At 0 this returns exactly start; the library has no such check and gives start plus
        // 1/1024 of the change there.
        if (value <= 0) return start;
        return (end - start) * MathF.Pow(2, 10 * (value - 1)) + start;
    }

    public static float EaseOutExpo(float start, float end, float value)
    {
        // Likewise, this ends exactly on end at 1, where the library falls 1/1024 of the change
        // short.
        if (value >= 1) return end;
        return (end - start) * (1 - MathF.Pow(2, -10 * value)) + start;
    }

    public static float EaseInOutExpo(float start, float end, float value)
    {
        if (value <= 0) return start;
        if (value >= 1) return end;
        float change = end - start;
        value *= 2;
        if (value < 1) return change * 0.5f * MathF.Pow(2, 10 * (value - 1)) + start;
        value -= 1;
        return change * 0.5f * (2 - MathF.Pow(2, -10 * value)) + start;
    }

    public static float EaseOutCirc(float start, float end, float value)
    {
        value -= 1;
        return (end - start) * MathF.Sqrt(1 - value * value) + start;
    }

    public static float EaseOutBack(float start, float end, float value)
    {
        // 1.70158 gives a 10% overshoot.
        const float overshoot = 1.70158f;
        value -= 1;
        return (end - start) * (value * value * ((overshoot + 1) * value + overshoot) + 1) + start;
    }

    public static float EaseOutElastic(float start, float end, float value)
    {
        if (value <= 0) return start;
        if (value >= 1) return end;
        // Period 0.3 of the duration, amplitude the full change.
        const float period = 0.3f;
        const float shift = period / 4;
        return (end - start) * MathF.Pow(2, -10 * value) * MathF.Sin((value - shift) * (2 * MathF.PI) / period) + end;
    }
}
