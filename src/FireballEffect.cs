/*
 * Places a Fireball entity directly at the target's position, carrying the user, the target and
 * the Magic effect, and reports its spawn at the current frame.
 */
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(fileName = "Fireball", menuName = "Config/FireballEffect")]
public class FireballEffect : ActionEffect, IRange, IActionEffectOption, IOnHit
{
    public int Range;
    public int DamagedRange;
    public MagicEffect Magic;

    public int GetEffectRange()
    {
        return Range;
    }

    public RangeShape GetRangeShape()
    {
        return RangeShape.Circle;
    }

    public override void Apply(ActionTarget user, ActionTarget Target)
    {
        var target = Target.Target;
        // Unlike the arrow, boomerang and lightning effects, it starts at the target rather than
        // at the user.
        var fireball = new Fireball(user.Target, Target, Magic)
        {
            Position = target.Position
        };
        var game = user.Target.Game;
        game.AddEntity(fireball);
        game.AddEvent(new SpawnEvent(fireball.Name, game.Frame, target.Position));
    }

    public override bool CanUseTo(ActionTarget user, ActionTarget target)
    {
        return base.CanUseTo(user, target) 
            && !(user.Position.DistanceSq(target.Position) > Range * Range);
    }

    public List<ActionEffect> GetOnHitEffect()
    {
        // Builds a new one-item list on each call, so callers get Magic as the sole on-hit effect.
        return new List<ActionEffect>(){Magic};
    }
}
