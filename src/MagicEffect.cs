/*
 * Deals damage based on the user's Magic. It follows the same share-and-apply path as
 * AttackEffect, but with a configurable shape, no enemy-HP term, and defence never ignored. In
 * area mode, the user's Coef is lowered by the number of targets before any of them is hit. Use
 * splits damage with a sharing partner, and ApplyDamage runs on-hit effects, then damage, vamp and
 * events.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

[CreateAssetMenu(fileName = "Magic", menuName = "Config/MagicEffect")]
public class MagicEffect : ActionEffect, IRange, IActionEffectOption
{
    public int Range;
    public RangeShape Shape;
    public float Coef;
    public int Damage;
    public int Vamp;
    public bool Flashed;
    public bool BlockSharing;
    public bool CallEvent;
    public List<ActionEffect> Effects;

    public int GetEffectRange()
    {
        return Range;
    }

    public RangeShape GetRangeShape()
    {
        return Shape;
    }

    public override void Apply(ActionTarget user, ActionTarget target)
    {
        if (RangeType == ActionRangeType.Target)
        {
            Use(user, target);
            return;
        }

        var levels = user.Target.Game.GetAllLiveEntity<Targetable>(c => !c.IsDead && CanUseTo(user, new ActionTarget(c, target.Position)));
        // Each target beyond the first cuts 10%, so three targets give Coef 0.8. The value is
        // written onto the user ActionTarget passed in.
        user.Coef = 1 - 0.1f * (levels.Count - 1);
        foreach (var level in levels)
        {
            var at= new ActionTarget(level);
            Use(user, at);
        }
    }

    public void Use(ActionTarget user, ActionTarget target)
    {
        target.Target.Interact(user.Target);
        if (CallEvent)
            user.Target.CallStateAttack(target.Target);
        var game = user.Target.Game;
        // The whole sum is truncated once. For example, user.Coef 0.8, Coef 1.2, Magic 50 and
        // Damage 5 give 48 + 5 = 53.
        var damageValue = (int)(user.Coef * Coef * user.Target.Magic + Damage);
        // Only the sharing state with the highest Ratio is used.
        var sharedState = target.Target.FindAllState<DamageShareState>().MaxBy(c => c.Ratio);
        if (BlockSharing || sharedState == null || sharedState.Sharing == target.Target || sharedState.Sharing.IsDead)
        {
            ApplyDamage(game, user, target, damageValue, false);
            return;
        }
        // The shared part rounds up. For example, 53 at Ratio 0.5 shares 27 and the target keeps
        // 26.
        var shareValue = Mathf.CeilToInt(damageValue * sharedState.Ratio);
        damageValue -= shareValue;
        ApplyDamage(game, user, target, damageValue, false);
        ApplyDamage(game, user, new ActionTarget(sharedState.Sharing), Mathf.CeilToInt(shareValue * (1 - sharedState.Reducing)), true);
    }
    void ApplyOnHit(ActionTarget user, ActionTarget target, bool shared)
    {
        if (shared) return;
        foreach (var effect in Effects)
        {
            // On-hit effects receive the same ActionTarget, so it keeps whatever position it
            // carries.
            effect.Apply(user, target);
        }
        if (!Flashed) return;
        foreach (var onHit in user.Target.FindAllState<OnHitState>())
        {
            foreach (var effect in onHit.Effects)
            {
                effect.Apply(user, target);
            }
        }
    }
    void ApplyDamage(Game game, ActionTarget user, ActionTarget target, int value, bool shared)
    {
        ApplyOnHit(user, target, shared);
        // Defence always applies here, since false is passed for ignoring it.
        var realDamage = target.Target.ApplyDamage(user.Target as Actionable, value, false);
        user.Target.VampHP(realDamage, Vamp);

        game.AddEvent(new AttackedEvent(target.Target.Name, game.Frame, user.Position));
        if (Flashed && realDamage>0)
        {
            game.AddEvent(new FlashEvent(target.Target.Name, game.Frame, new Color(1f,1f,1f), 0.12f, true));
        }
    }

    public override bool CanUseTo(ActionTarget user, ActionTarget target)
    {
        return base.CanUseTo(user, target) && this.IsInRange(user.Position, target.Target.Position);
    }

    protected override float EffectScore(Actionable user, ActionTarget target)
    {
        return 2;
    }
}
