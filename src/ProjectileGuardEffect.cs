/*
 * Deletes every live projectile fired by another team's attacker whose position lies within Range
 * of the user under the configured Shape. The effect is always usable and has a fixed EffectScore
 * of 2, so range limits only what is removed, not whether it can be used.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "ProjectileGuard", menuName = "EffectConfig/ProjectileGuardEffect")]
public class ProjectileGuardEffect : ActionEffect, IRange, IActionEffectOption
{
    public int Range;
    public RangeShape Shape;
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
        var projectiles = user.Target.Game.GetAllLiveEntity<Projectile>
            (p => p.Attacker.Team != user.Target.Team && this.IsInRange(user.Position, p.Position));
        foreach (var p in projectiles)
            user.Target.Game.RemoveEntity(p);
    }

    public override bool CanUseTo(ActionTarget user, ActionTarget target)
    {
        return true;
    }

    protected override float EffectScore(Actionable user, ActionTarget target)
    {
        return 2;
    }
}
