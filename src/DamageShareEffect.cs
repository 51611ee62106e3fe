/*
 * Gives the user a DamageShareApplyState with the configured range, ratio, reducing, permanence
 * and duration. As a circular IRange, its Range also limits UltScore's reach.
 */
using System;
using UnityEngine;

[CreateAssetMenu(fileName = "DamageShare", menuName = "AddStatConfig/DamageShareEffect")]
public class DamageShareEffect : ActionEffect, IRange, IActionEffectOption
{
    public int Range;
    public float Ratio;
    public bool Permanent;
    public int Duration;
    public float Reducing;

    public override void Apply(ActionTarget user, ActionTarget target)
    {
        user.Target.AddState(new DamageShareApplyState(user.Target.Game, Range, Ratio, Reducing, Permanent, Duration));
    }

    public int GetEffectRange()
    {
        return Range;
    }

    public RangeShape GetRangeShape()
    {
        return RangeShape.Circle;
    }
}
