/*
 * Binds the user and the target with a pair of SuppressionStates that point at each other for
 * Duration and Period. Only the user's state carries Effects, EndEffects, EffectType and a true
 * flag. The target's state gets empty lists, an empty type and false. A TargetEffectEvent from
 * user to target is posted when EffectType is set.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(fileName = "Suppression", menuName = "Config/SuppressionEffect")]
public class SuppressionEffect : ActionEffect, IOnHit, IActionEffectOption, IRange
{
    public int Range;
    public int Duration;
    public int Period;
    public string EffectType;
    public Vector2Int Offset;
    public List<ActionEffect> Effects;
    public List<ActionEffect> EndEffects;

    public override void Apply(ActionTarget user, ActionTarget target)
    {
        var game = user.Target.Game;
        user.Target.AddState(new SuppressionState(user.Target, target.Target, Duration, Period, Effects, EndEffects, EffectType, true));
        // The target's state receives fresh empty lists rather than the configured ones, so it
        // runs no effects of its own.
        target.Target.AddState(new SuppressionState(target.Target, user.Target, Duration, Period, new List<ActionEffect>(), new List<ActionEffect>(), "", false));

        if (EffectType != "")
            game.AddEvent(new TargetEffectEvent(user.Target.Name, game.Frame, EffectType,Duration, target.Target.Name, Offset));
    }


    public List<ActionEffect> GetOnHitEffect()
    {
        return Effects;
    }

    public override bool CanUseTo(ActionTarget user, ActionTarget target)
    {
        return base.CanUseTo(user, target) && this.IsInRange(user.Position, target.Position);
    }

    public RangeShape GetRangeShape()
    {
        return RangeShape.Circle;
    }

    public int GetEffectRange()
    {
        return Range;
    }

    protected override float EffectScore(Actionable user, ActionTarget target)
    {
        return 2;
    }
}
