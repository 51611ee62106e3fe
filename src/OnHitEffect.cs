/*
 * Gives targets an OnHitState that holds Effects and IconType for Duration. When CastingEffect is
 * set, its visual plays on the caster. The target is the user or the given target for the Single
 * range type, otherwise every live entity that CanUseTo accepts. The class does not implement
 * IOnHit, so its nested Effects add nothing to Score beyond the flat 2.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(fileName = "OnHit", menuName = "AddStatConfig/OnHitEffect")]
public class OnHitEffect : ActionEffect
{
    public int Duration;
    public List<ActionEffect> Effects;
    public string IconType;
    public string CastingEffect;
    public string UsingEffect;

    public override void Apply(ActionTarget user, ActionTarget target)
    {
        ActionTargetType targetType = TargetType;
        if(user.Target.HasState<ReverseTargetState>()) {
            targetType = TargetType.Reverse();
        }

        Game game = user.Target.Game;
        if(CastingEffect != "") {
            // Sent before any target is chosen, so it plays once even when no target qualifies.
            game.AddEvent(new EffectEvent(user.Target.Name, game.Frame, CastingEffect, -1, Vector2Int.zero));
        }

        if (RangeType == ActionRangeType.Single)
        {
            Use(user, (targetType == ActionTargetType.Self) ? user.Target : target.Target);
        }
        else
        {
            foreach(Targetable c in user.Target.Game.GetAllLiveEntity<Targetable>((Targetable c) =>
            {
                return !c.IsDead;
            }))
            {
                if (CanUseTo(user, new ActionTarget(c)))
                {
                    Use(user, c);
                }
            }
        }
    }

    void Use(ActionTarget user, Targetable target)
    {
        // Dead targets get neither the state nor the UsingEffect event.
        if (target.IsDead)
        {
            return;
        }

        target.Interact(user.Target);

        Game game = user.Target.Game;

        target.AddState(new OnHitState(game, Duration, Effects, IconType));
        if(UsingEffect != "") {
            // The event is marked IsSeparate and names both the user and the target.
            game.AddEvent(new TargetEffectEvent(user.Target.Name, game.Frame, UsingEffect, -1, target.Name, Vector2Int.zero) { IsSeparate = true });
        }
    }

    protected override float EffectScore(Actionable user, ActionTarget target)
    {
        return 2;
    }
}
