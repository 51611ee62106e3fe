/*
 * Deals damage based on the user's Attack to one or more targets, and passes part of it to a
 * damage-sharing partner when the target has one. Apply picks targets by range type: the aimed
 * target alone, the aimed target plus a half circle facing the aimed point, or every live entity
 * that CanUseTo accepts. Each chosen target goes through Use, which works out the amount, splits
 * it when sharing applies and calls ApplyDamage once or twice. ApplyDamage runs the on-hit effects
 * first, then deals the damage, vamps on the amount actually dealt and posts events.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

[CreateAssetMenu(fileName = "Attack", menuName = "Config/AttackEffect")]
public class AttackEffect : ActionEffect, IRange, IActionEffectOption
{
    public float Coef;
    public float CoefEnemyHp;
    public int Damage;
    public int Range;
    public int Vamp;
    public bool Flashed;
    public bool BlockSharing;
    public bool CallEvent;
    public bool IgnoreDefence;
    public List<ActionEffect> Effects;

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
        if (RangeType == ActionRangeType.Target)
        {
            Use(user, target.Target);
            return;
        }

        if (RangeType == ActionRangeType.HalfCircle)
        {
            // The candidates are live entities that CanUseTo accepts and that lie within Range of
            // the user. Comparing squared distance with Range*Range avoids a square root.
            var lives = user.Target.Game.GetAllLiveEntity<Targetable>(c => !c.IsDead && CanUseTo(user, new ActionTarget(c, target.Position)) && (c.Position - user.Position).DistanceSq(Vector2Int.zero) <= Range * Range);
            var user_target = target.Position - user.Position;

            // The aimed target is hit first without passing the filter, and the loop skips it so
            // it is not hit twice.
            Use(user, target.Target);

            foreach (var level in lives)
            {
                if (level != target.Target)
                {
                    var level_target = level.Position - user.Position;
                    // A non-negative dot product keeps entities at most 90 degrees off the aimed
                    // direction. For example, aiming at (1,0), an entity at (0,3) gives 0 and is
                    // hit, while one at (-2,1) gives -2 and is skipped.
                    if (level_target.x * user_target.x + level_target.y * user_target.y >= 0)
                    {
                        Use(user, level);
                    }
                }
            }
            return;
        }
        // Every other range type hits each live entity that CanUseTo accepts, and the aimed target
        // gets no special handling.
        var levels = user.Target.Game.GetAllLiveEntity<Targetable>(c => !c.IsDead && CanUseTo(user, new ActionTarget(c, target.Position)));

        foreach (var level in levels)
        {
            Use(user, level);
        }
    }

    protected override float EffectScore(Actionable user, ActionTarget target)
    {
        return 2;
    }

    protected virtual void Use(ActionTarget user, Targetable target)
    {
        target.Interact(user.Target);
        if (CallEvent)
            user.Target.CallStateAttack(target);
        var game = user.Target.Game;
        // Each term is truncated to int on its own. For example, user.Coef 1, Coef 1.5, Attack 40,
        // Damage 10, MaxHp 500 and CoefEnemyHp 0.02 give 60 + 10 + 10 = 80.
        var damageValue = (int)(user.Coef * Coef * user.Target.Attack) + Damage + (int)(target.MaxHp * CoefEnemyHp);
        // When the target holds several sharing states, only the one with the highest Ratio is
        // used.
        var sharedState = target.FindAllState<DamageShareState>().MaxBy(c => c.Ratio);
        if (BlockSharing || sharedState == null || sharedState.Sharing == target || sharedState.Sharing.IsDead)
        {
            ApplyDamage(game, user, target, damageValue, false);
            return;
        }
        // The shared part rounds up, so the target keeps the rest. For example, 80 at Ratio 0.25
        // shares 20 and keeps 60, and the partner takes ceil(20 * (1 - Reducing)).
        var shareValue = Mathf.CeilToInt(damageValue * sharedState.Ratio);
        damageValue -= shareValue;
        ApplyDamage(game, user, target, damageValue,false);
        // The partner's hit is flagged as shared so that it skips every on-hit effect.
        ApplyDamage(game, user, sharedState.Sharing, Mathf.CeilToInt(shareValue * (1 - sharedState.Reducing)), true);
    }

    void ApplyOnHit(ActionTarget user, Targetable target, bool shared)
    {
        if (shared) return;
        foreach (var effect in Effects)
        {
            effect.Apply(user, new ActionTarget(target));
        }
        if (!Flashed) return;
        // OnHitState effects on the user fire only for Flashed attacks, and they fire after this
        // effect's own Effects list.
        foreach (var onHit in user.Target.FindAllState<OnHitState>())
        {
            foreach (var effect in onHit.Effects)
            {
                effect.Apply(user, new ActionTarget(target));
            }
        }
    }
    void ApplyDamage(Game game, ActionTarget user, Targetable target, int value, bool shared)
    {
        // On-hit effects run before the damage, so they act on the target as it was before this
        // hit.
        ApplyOnHit(user, target, shared);
        var realDamage = target.ApplyDamage(user.Target as Actionable, value, IgnoreDefence);
        user.Target.VampHP(realDamage, Vamp);

        game.AddEvent(new AttackedEvent(target.Name, game.Frame, user.Position));
        if (Flashed && realDamage > 0)
        {
            game.AddEvent(new FlashEvent(target.Name, game.Frame, new Color(1f, 1f, 1f), 0.12f, true));
        }
    }

    public override bool CanUseTo(ActionTarget user, ActionTarget target)
    {
        // In Line mode the entity must lie within Range of the segment from the user to the aimed
        // position.
        if (RangeType == ActionRangeType.Line)
            return base.CanUseTo(user, target) && SqDistancePtSegment(user.Position, target.Position, target.Target.Position) <= Range * Range;
        // Other modes use a circle of radius Range around the user, and a distance of exactly
        // Range still counts as in range.
        return base.CanUseTo(user, target) && ! (Vector2IntExt.DistanceSq(user.Position, target.Target.Position) > Range*Range);
    }

    /// <summary>
    /// Returns the squared distance from p to segment a–b: the distance to a when p lies behind a,
    /// to b when it lies past b, and the perpendicular distance otherwise. ap points from p to a,
    /// so a positive t means p is behind a. Example: a (0,0), b (10,0), p (5,3) gives t = -50, the
    /// b test gives -50, e = (0,-3), and the result is 9.
    /// </summary>
    float SqDistancePtSegment(Vector2 a, Vector2 b, Vector2 p)
    {
        var ab = b - a;
        var ap = a - p;
        var t = Vector2.Dot(ab, ap);
        if (t > 0f)
            return Vector2.Dot(ap, ap);
        Vector2 bp = p - b;
        if (Vector2.Dot(ab, bp) > 0f)
            return Vector2.Dot(bp, bp);
        var e = ap - ab * (t / Vector2.Dot(ab, ab));
        return Vector2.Dot(e, e);
    }
}
