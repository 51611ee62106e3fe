/*
 * Spawns a Lightning entity at the user's position aimed at one target, handing it the delay,
 * chain settings and OnHit effects, and reports the spawn at the current frame. Apply uses the
 * given target in Target mode or picks one random candidate in Random mode; any other RangeType
 * does nothing.
 */
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(fileName = "Lightning", menuName = "ProjectileConfig/LightningEffect")]
public class LightningEffect : ActionEffect, IRange, IActionEffectOption, IOnHit
{
    public string Name;
    public string HitEffect;
    public int Range;
    public int Delay;
    public bool IsChain;
    public int ChainRange;
    public List<ActionEffect> OnHit;

    public override void Apply(ActionTarget user, ActionTarget Target)
    {
        if (RangeType == ActionRangeType.Target)
            Spawn(user, Target);
        else if (RangeType == ActionRangeType.Random)
        {
            // Random mode excludes the action's own target, so the bolt goes to a different live
            // entity within Range; when none is left, nothing spawns.
            var selected = user.Target.Game
                .GetAllLiveEntity<Targetable>(t => t != Target.Target && !t.IsDead && CanUseTo(user, new ActionTarget(t)));
            if (selected.Count == 0)
                return;
            var target = selected.RandomSelect(user.Target.Game.Random);
            Spawn(user, new ActionTarget(target));
        }
    }

    void Spawn(ActionTarget user, ActionTarget target)
    {
        var lightning = new Lightning(Name,user.Target,  target.Target, OnHit, user.Position, HitEffect, Delay, IsChain, ChainRange);
        var game = user.Target.Game;
        game.AddEntity(lightning);
        game.AddEvent(new SpawnEvent(lightning.Name, game.Frame, user.Position));
    }

    public override bool CanUseTo(ActionTarget user, ActionTarget target)
    {
        // The range test is inclusive and uses squared distance: Range 4 accepts DistanceSq 16.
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
