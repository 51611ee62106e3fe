/*
 * Strips buffs that teammates granted to the target, and keeps states the target applied to itself
 * or that enemies applied.
 */
using UnityEngine;

[CreateAssetMenuAttribute(fileName = "RemoveBuff", menuName = "EffectConfig/RemoveBuffEffect")]
public class RemoveBuffEffect : ActionEffect
{
    public override void Apply(ActionTarget user, ActionTarget target)
    {
        target.Target.RemoveState(s => AllyBuffState(s, target.Target));
    }

    bool AllyBuffState(State s, Targetable target)
    {
        if (s is MinHpApplyState)
            return true;
        // Timed and stat states are removed only when a different teammate applied them and they
        // are not permanent; MinHpApplyState is removed whatever its source.
        if(s is TimeState ts)
            return ts.From != target && ts.From.Team == target.Team && !ts.IsPermanent;
        if (s is AddStatState ass)
            return ass.Caster != target && ass.Caster.Team == target.Team && !ass.IsPermanent;
        return false;
    }

    protected override float EffectScore(Actionable user, ActionTarget target)
    {
        return 2;
    }
}
