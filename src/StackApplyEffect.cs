/*
 * Attaches a StackApplyState that carries the timing values and Effects, and skips dead targets;
 * the state itself does the periodic work.
 */
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(fileName = "StackApply", menuName = "EffectConfig/StackApplyEffect")]
public class StackApplyEffect : ActionEffect, IOnHit, IActionEffectOption
{
    public int Period;
    public int StartDelay;
    public int MinCount;
    public int CountPerStack;
    public List<ActionEffect> Effects;
    public bool LiveWithCaster;

    public string EndTrigger;
    public bool ResetStack;

    public override void Apply(ActionTarget user, ActionTarget target)
    {
        if (target.Target.IsDead) return;
        // LiveWithCaster puts the state on the user instead of the target, but the original target
        // is still passed to the state.
        var owner = LiveWithCaster ? user.Target : target.Target;
        owner.AddState(new StackApplyState(user.Target, target, StartDelay, Period, MinCount, CountPerStack, Effects, EndTrigger, ResetStack));
    }

    public List<ActionEffect> GetOnHitEffect()
    {
        // Exposes Effects as this effect's on-hit list.
        return Effects;
    }

    protected override float EffectScore(Actionable user, ActionTarget target)
    {
        return 2;
    }
}
