/*
 * Passes once the user's targeting on this exact target has triggered; Apply then consumes it by
 * removing the user's caster state and the user's mark on the target.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "TargetingTriggerCondition", menuName = "Condition/TargetingTriggerCondition")]
public class TargetingTriggerCondition : UseCondition
{
    public override void Apply(Targetable user, ActionTarget target)
    {
        user.RemoveState<TargetingCasterState>();
        target.Target.RemoveState(s => s is TargetingState ts && ts.Caster == user);
    }

    public override bool CanUseTo(Actionable user, Targetable target)
    {
        var targeting = user.FindState<TargetingCasterState>();
        return targeting != null && targeting.Triggered && targeting.Target == target;
    }
}
