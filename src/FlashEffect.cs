/*
 * Queues a visual flash on either the user or the target, plus an optional named effect; it only
 * adds events.
 */
using UnityEngine;
[CreateAssetMenu(fileName = "Flash", menuName = "ViewConfig/FlashEffect")]
public class FlashEffect : ActionEffect
{
    public Color Color;
    public float Duration;
    public float Amount;
    public bool Ease;
    public int Order;
    public string Effect;
    public int EffectTime;
    public override void Apply(ActionTarget user, ActionTarget target)
    {
        var game = user.Target.Game;
        var type = TargetType;
        // A ReverseTargetState on the user flips Self and non-Self, so the flash lands on the
        // other party.
        if (user.Target.HasState<ReverseTargetState>())
            type = TargetType.Reverse();
        var name = type == ActionTargetType.Self ? user.Target.Name : target.Target.Name;
        game.AddEvent(new FlashEvent(name, game.Frame, Color, Duration, Ease, Amount, Order));
        // The effect is placed at the user's position even when the flash is on the target.
        if (Effect != "")
            game.AddEvent(new EffectEvent(name, game.Frame, Effect, EffectTime, user.Target.Position));
    }
}
