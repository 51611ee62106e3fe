/*
 * Fires an arrow entity from the user toward a point and announces it to the game. Apply picks the
 * destination by RangeType, either the given target or a random live entity that passes CanUseTo.
 * SpawnArrow then builds the Arrow at the user's position, adds it to the game and queues cast,
 * spawn and arrow events stamped with the current frame.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

[CreateAssetMenu(fileName = "Arrow", menuName = "Config/ArrowEffect")]
public class ArrowEffect : ActionEffect, IRange, IActionEffectOption, IOnHit
{
    public string Name;
    public string HitEffect;
    public int Range;
    public int Speed;
    public List<ActionEffect> OnHit;
    public bool Penetrate;

    public override void Apply(ActionTarget user, ActionTarget Target)
    {
        if (RangeType == ActionRangeType.Target)
            SpawnArrow(user.Target, Target.Target.Position);
        else if (RangeType == ActionRangeType.Random)
        {
            // Random mode draws from every live, non-dead Targetable within Range, and fires
            // nothing when there is none; RangeType values other than Target and Random fire
            // nothing at all.
            var selected = user.Target.Game.GetAllLiveEntity<Targetable>(c => !c.IsDead && CanUseTo(user, new ActionTarget(c))).ToList();
            if (selected.Count == 0)
                return;
            var target = selected[user.Target.Game.Random.Range(0, selected.Count)];
            SpawnArrow(user.Target, target.Position);
        }
    }

    void SpawnArrow(Targetable user, Vector2Int to)
    {
        var arrow = new Arrow(Name, HitEffect, user, to, Penetrate, OnHit)
        {
            Position = user.Position, Speed = Speed
        };
        var game = user.Game;
        game.AddEntity(arrow);
        game.AddEvent(new CastEvent(user.Name, game.Frame, arrow.Name, to));
        game.AddEvent(new SpawnEvent(arrow.Name, game.Frame, user.Position));
        game.AddEvent(new ArrowEvent(arrow.Name, game.Frame, to));
    }

    public override bool CanUseTo(ActionTarget user, ActionTarget target)
    {
        // Compares squared distances, so no square root is needed: with Range 5, DistanceSq 25
        // passes and 26 fails.
        return base.CanUseTo(user, target) 
            && !(user.Position.DistanceSq(target.Position) > Range * Range);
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
