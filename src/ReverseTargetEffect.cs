/*
 * Adds a ReverseTargetState to the target for Duration. Effects that target unit later uses check
 * this state and reverse their TargetType. When Effect is set a visual is sent with EffectOffset.
 * For scoring the effect is worth a flat 2.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "ReverseTarget", menuName = "Config/ReverseTargetEffect")]
public class ReverseTargetEffect : ActionEffect
{
    public int Duration;
    public string Effect;
    public Vector2Int EffectOffset;

    public override void Apply(ActionTarget user, ActionTarget target)
    {
        Game game = target.Target.Game;
        target.Target.AddState(new ReverseTargetState(game, Duration, Effect));

        if(Effect != "") {
            game.AddEvent(new EffectEvent(target.Target.Name, game.Frame, Effect, Duration, user.Target.Name, user.Position, EffectOffset));
        }
    }

    protected override float EffectScore(Actionable user, ActionTarget target)
    {
        return 2;
    }
}
