/*
 * Throws a boomerang entity from the user at a target point and announces its cast and spawn at
 * the current frame. Range limits which targets CanUseTo accepts, while AttackRange can push the
 * destination past the target.
 */
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(fileName = "Boomerang", menuName = "ProjectileConfig/BoomerangEffect")]
public class BoomerangEffect : ActionEffect, IRange, IActionEffectOption, IOnHit
{
    public string Name;
    public int Range;
    public int AttackRange;
    public int Speed;
    public int StopTime;
    public List<ActionEffect> OnHit;
    public bool IsCircleMove;
    public bool UseAttackRange;
    public int DamageRange;

    public override void Apply(ActionTarget user, ActionTarget Target)
    {
        var targetPos = Target.Position;
        var boost = (Vector2)(targetPos - user.Position);
        boost.Normalize();
        // Overshoots along the unit direction, then floors: user (0,0), target (3,4) and
        // AttackRange 10 give direction (0.6,0.8) and destination (9,12). If the target sits on
        // the user, Unity's Normalize yields zero, so there is no overshoot.
        var to = Vector2Int.FloorToInt((Vector2)targetPos + boost * AttackRange);
        if(!UseAttackRange)
            to = targetPos;
        var boomerang = new Boomerang(Name, Speed, user.Target, to, OnHit, IsCircleMove, StopTime, DamageRange)
        {
            Position = user.Position
        };
        var game = user.Target.Game;
        game.AddEntity(boomerang);
        game.AddEvent(new CastEvent(user.Target.Name, game.Frame, boomerang.Name, to));
        game.AddEvent(new SpawnEvent(boomerang.Name, game.Frame, user.Position));
    }

    public override bool CanUseTo(ActionTarget user, ActionTarget target)
    {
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
