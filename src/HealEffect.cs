/*
 * Heals one or more targets, scaled from the user's Magic and from both sides' heal multipliers; a
 * negative value drains instead. Apply resolves the target type, which ReverseTargetState can
 * flip, and calls Use either once or for each live entity that CanUseTo accepts. Use clamps the
 * amount so it neither overheals nor kills, then records it, posts events and runs the OnHit
 * effects. EffectScore returns -1 for a full-HP target unless UseOnFull is set.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

[CreateAssetMenu(fileName = "Heal", menuName = "Config/HealEffect")]
public class HealEffect : ActionEffect, IRange, IActionEffectOption, IOnHit
{
    public int Range;
    public float Coef;
    public int Heal;
    public bool Flashed;
    public string Type;
    public List<ActionEffect> OnHit;
    public bool UseOnFull;

    public int GetEffectRange() 
    {
        return Range;
    }

    public RangeShape GetRangeShape()
    {
        return RangeShape.Circle;
    }

    public override void Apply(ActionTarget user, ActionTarget target)
    {
        var reverse = TargetType;
        // Only whether the possibly flipped type equals Self matters here; it chooses between the
        // user and the aimed target.
        if (user.Target.HasState<ReverseTargetState>())
            reverse = reverse.Reverse();

        if (RangeType == ActionRangeType.Target)
        {
            Use(user, reverse == ActionTargetType.Self ? user.Target : target.Target, Heal);
            return;
        }
        // Area mode ignores the resolved target type and relies on CanUseTo for each entity.
        var levels = user.Target.Game.GetAllLiveEntity<Targetable>(c => !c.IsDead && CanUseTo(user, new ActionTarget(c)));
        foreach (var level in levels)
        {
            Use(user, level, Heal);
        }
    }

    protected void Use(ActionTarget user, Targetable target, int value)
    {
        var game = user.Target.Game;
        // Multipliers are percentages added to 100, so HealMult 20 gives 1.2. Both multipliers are
        // skipped when the value is negative.
        var pUserMult = value < 0 ? 1 : (100 + user.Target.HealMult) * 0.01f;
        var pTargetMult = value < 0 ? 1 : (100 + target.HealedMult) * 0.01f;

        // The lower bound -(Hp - 1) makes a drain leave at least 1 HP, and the upper bound is the
        // missing HP. For example, Magic 50, Coef 0.5, value 10 and multipliers 1.2 and 1.0 give
        // round(35 * 1.2) = 42, but a target at 90/100 gets only 10.
        var heal = Mathf.Clamp(Mathf.RoundToInt(user.Coef * (Coef * user.Target.Magic + value) * pUserMult * pTargetMult), -target.Hp + 1, target.MaxHp - target.Hp);
        target.Hp += heal;
        user.Target.Healing += heal;
        target.Interact(user.Target);
        game.AddEvent(new HpEvent(target.Name, game.Frame, heal, false));
        if (Flashed && heal > 0)
        {
            game.AddEvent(new FlashEvent(target.Name, game.Frame, new Color(0.529f, 0.886f, 0.305f), 0.12f, true));
        }

        if (user.Target is IChampionable champ && heal > 0)
        {
            // The champion statistic counts only positive heals, while the Healing total above
            // also adds negative amounts.
            champ.AsChampion.Stat.Stat.Healing += heal;
        }

        if (Type != "")
            game.AddEvent(new EffectEvent(target.Name, game.Frame, Type, -1, user.Position));

        // OnHit effects run even when the clamp brings the heal down to zero.
        foreach (var c in OnHit)
        {
            c.Apply(user, new ActionTarget(target));
        }
    }

    public override bool CanUseTo(ActionTarget user, ActionTarget target)
    {
        return base.CanUseTo(user, target) && this.IsInRange(user.Position, target.Position);
    }

    public List<ActionEffect> GetOnHitEffect()
    {
        return OnHit;
    }

    protected override float EffectScore(Actionable user, ActionTarget target)
    {
        if (!UseOnFull && target.Target.MaxHp == target.Target.Hp)
        {
            return -1;
        }
        return 2;
    }
}
