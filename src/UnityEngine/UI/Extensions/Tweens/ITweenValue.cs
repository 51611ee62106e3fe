/*
 * A value that a tween drives by percentage, with a duration, a time-scale flag, a target check
 * and a finish hook.
 */
namespace UnityEngine.UI.Extensions.Tweens
{
    internal interface ITweenValue
    {
        void TweenValue(float floatPercentage);

        bool ignoreTimeScale { get; }
        float duration { get; }

        bool ValidTarget();

        void Finished();
    }
}
