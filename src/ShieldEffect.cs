/*
 * Gives shield states to targets. Apply resolves the target type, which ReverseTargetState can
 * flip. Target mode shields either the user or the aimed target; other modes test every live
 * entity with CanUseTo. Use skips dead targets and adds a ShieldState holding the user, Duration,
 * Buff and Shield amount. EffectScore rates shielding another entity 3 and shielding itself 2.
 */
using System;
using System.Linq;
using UnityEngine;

[CreateAssetMenu(fileName = "Shield", menuName = "Config/ShieldEffect")]
public class ShieldEffect : ActionEffect, IRange, IActionEffectOption
{
    public int Duration;
    public StatBuff Buff;
    public int Shield;
    public int Range;
    public RangeShape Shape;
    public string EffectType;

    public override void Apply(ActionTarget user, ActionTarget target)
    {
        var reverse = TargetType;
        if (user.Target.HasState<ReverseTargetState>())
            reverse = reverse.Reverse();
        if (RangeType == ActionRangeType.Target)
        {
            Use(user, reverse == ActionTargetType.Self ? user.Target : target.Target);
            return;
        }

        var levels = user.Target.Game.GetAllLiveEntity<Targetable>(x => !x.IsDead);
        foreach (var level in levels)
        {
            var at = new ActionTarget(level);
            if (CanUseTo(user, at))
                Use(user, level);
        }
    }

    private void Use(ActionTarget user, Targetable target)
    {
        // Target mode does not filter out dead entities, so this check keeps them from being
        // shielded.
        if (target.IsDead) return;
        target.Interact(user.Target);
        var game = user.Target.Game;
        target.AddState(new ShieldState(game, user.Target, Duration, Buff, Shield));
    }

    public int GetEffectRange()
    {
        return Range;
    }

    public RangeShape GetRangeShape()
    {
        return Shape;
    }

    public override bool CanUseTo(ActionTarget user, ActionTarget target)
    {
        return base.CanUseTo(user, target) && this.IsInRange(user.Position, target.Position);
    }

    protected override float EffectScore(Actionable user, ActionTarget target)
    {
        // The user is compared with the target entity, so a self shield scores 2 and any other
        // target scores 3.
        return target.Target == user ? 2 : 3;
    }
}
