/*
 * Marks a target for the user: the user gets a TargetingCasterState pointing at the target, and
 * the target gets a TargetingState naming the user, the effect and the spawn offset.
 */
using UnityEngine;
[CreateAssetMenuAttribute(fileName = "Targeting", menuName = "EffectConfig/TargetingEffect")]
public class TargetingEffect : ActionEffect
{
    public string Effect;
    public Vector2Int SpawnOffset;
    public override void Apply(ActionTarget user, ActionTarget target)
    {
        // First clears the user's previous caster state and any mark this user already left on the
        // target, so neither is duplicated.
        user.Target.RemoveState<TargetingCasterState>();
        target.Target.RemoveState(s => s is TargetingState ts && ts.Caster == user.Target);
        user.Target.AddState(new TargetingCasterState(target.Target));
        target.Target.AddState(new TargetingState(user.Target, target.Target, Effect, SpawnOffset));
    }

    public override bool CanUseTo(ActionTarget user, ActionTarget target)
    {
        return base.CanUseTo(user, target)
            && !target.Target.HasState<TargetingState>(s => s.Caster == user.Target);
    }

    protected override float EffectScore(Actionable user, ActionTarget target)
    {
        return 2;
    }
}
