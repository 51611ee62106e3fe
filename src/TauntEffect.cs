/*
 * Skips dead targets; otherwise it marks the interaction, gives the target a TauntState naming the
 * user for Duration, and posts an effect event lasting Duration.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "Taunt", menuName = "Config/TauntEffect")]
public class TauntEffect : ActionEffect
{
    public int Duration;
    public string EffectType;

    public override void Apply(ActionTarget user, ActionTarget target)
    {
        if (target.Target.IsDead) return;
        target.Target.Interact(user.Target);
        var game = user.Target.Game;
        target.Target.AddState(new TauntState(user.Target, Duration));
        // This event is posted even when EffectType is empty.
        game.AddEvent(new EffectEvent(target.Target.Name, game.Frame, EffectType, Duration, user.Position));
    }

    protected override float EffectScore(Actionable user, ActionTarget target)
    {
        return 2;
    }
}
