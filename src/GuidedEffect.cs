/*
 * Spawns guided projectiles from an offset beside the user toward one or more targets. Apply
 * chooses targets by RangeType: the given target, one random candidate, or every candidate, where
 * candidates are live entities that pass CanUseTo. Spawn mirrors the offset, creates the Guided
 * entity and reports its spawn at the current frame.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

[CreateAssetMenu(fileName = "Guided", menuName = "Config/GuidedEffect")]
public class GuidedEffect : ActionEffect, IRange, IActionEffectOption, IOnHit
{
    public string Name;
    public string HitEffect;
    public int Range;
    public int Speed;
    public bool ByPos;
    public Vector2Int Offset;
    public List<ActionEffect> OnHit;
    public bool CheckEffectCondition;

    public override void Apply(ActionTarget user, ActionTarget Target)
    {
        if (RangeType == ActionRangeType.Target)
            Spawn(user, Target);
        else if (RangeType == ActionRangeType.Random)
        {
            var selected = user.Target.Game.GetAllLiveEntity<Targetable>(c => !c.IsDead && CanUseTo(user, new ActionTarget(c))).ToList();
            if (selected.Count == 0)
                return;
            var target = selected[user.Target.Game.Random.Range(0, selected.Count)];
            Spawn(user, new ActionTarget(target));
        }
        else if (RangeType == ActionRangeType.Range)
        {
            // Range mode fires one projectile per candidate; an empty list fires none.
            var selected = user.Target.Game.GetAllLiveEntity<Targetable>(c => !c.IsDead && CanUseTo(user, new ActionTarget(c))).ToList();
            foreach (var t in selected)
                Spawn(user, new ActionTarget(t));
        }
    }

    void Spawn(ActionTarget user, ActionTarget target)
    {
        var _offset = Offset;
        // Mirrors the horizontal offset when the target is to the left: Offset (2,1), user x 10
        // and target x 4 give (-2,1). Equal x keeps the offset as it is.
        if (user.Target.Position.x > target.Target.Position.x)
            _offset.x = -_offset.x;
        var guided = new Guided(Name, HitEffect, Speed, user.Position + _offset, user.Target, target, OnHit,ByPos);
        var game = user.Target.Game;
        game.AddEntity(guided);
        game.AddEvent(new SpawnEvent(guided.Name, game.Frame, user.Position + _offset));
    }

    public override bool CanUseTo(ActionTarget user, ActionTarget target)
    {
        return base.CanUseTo(user, target) 
            && user.Position.DistanceSq(target.Position) <= Range * Range 
            && (!CheckEffectCondition || OnHit.All(e => e.CanUseTo(user, target)));
    }

    public int GetEffectRange()
    {
        return Range;
    }

    public RangeShape GetRangeShape()
    {
        return RangeShape.Circle;
    }

    public List<ActionEffect> GetOnHitEffect()
    {
        return OnHit;
    }
}
