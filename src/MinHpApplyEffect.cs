/*
 * Gives the user or the target a MinHpApplyState whose callback applies every nested effect from
 * the original user to that entity. A non-empty Identifier first removes any state with the same
 * identifier, so the new state replaces the old one instead of stacking. CanUseTo rejects a target
 * that already holds a state with that identifier. For scoring the effect is worth a flat 2 plus
 * its nested effects.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(fileName = "MinHpApply", menuName = "AddStatConfig/MinHpApplyEffect")]
public class MinHpApplyEffect : ActionEffect, IOnHit, IActionEffectOption
{
    public string Identifier;
    public string EffectType;
    public int HpRatio;
    public int RemoveAfter;
    public List<ActionEffect> Effects;

    public override void Apply(ActionTarget user, ActionTarget target)
    {
        ActionTargetType targetType = TargetType;
        if(user.Target.HasState<ReverseTargetState>()) {
            targetType = TargetType.Reverse();
        }
        Targetable to = (targetType == ActionTargetType.Self) ? user.Target : target.Target;
        Game game = to.Game;
        if (to.IsDead)
        {
            return;
        }

        if(Identifier != "")
        {
            to.RemoveState((State s) =>
            {
                return s is MinHpApplyState minHpApply && minHpApply.Identifier == Identifier;
            });
        }

        // The callback captures user and to, so the nested effects run later with the original
        // caster.
        to.AddState(new MinHpApplyState(game, Identifier, EffectType, HpRatio, RemoveAfter, delegate()
        {
            foreach(ActionEffect effect in Effects) {
                effect.Apply(user, new ActionTarget(to));
            }
        }));
    }

    public override bool CanUseTo(ActionTarget user, ActionTarget target)
    {
        // An empty Identifier is matched as well, so any state with an empty identifier blocks the
        // target.
        return base.CanUseTo(user, target) &&
            target.Target.FindState((State s) => s is MinHpApplyState applyState && applyState.Identifier == Identifier) == null;
    }

    public List<ActionEffect> GetOnHitEffect()
    {
        return Effects;
    }

    protected override float EffectScore(Actionable user, ActionTarget target)
    {
        return 2;
    }
}
