/*
 * Follows the same selection as the other buff effects: the user or the given target for the
 * Single range type, otherwise every live entity that CanUseTo accepts. Use skips dead targets,
 * interacts, and adds a DemonState carrying Buff, Name and an ActionPlayer for Attack. It then
 * sends the EffectType visual with a duration of -1.
 */
using System;
using UnityEngine;

[CreateAssetMenu(fileName = "Demon", menuName = "AddStatConfig/DemonEffect")]
public class DemonEffect : ActionEffect
{
    public StatBuff Buff;
    public Action Attack;
    public string Name;
    public string EffectType;

    public override void Apply(ActionTarget user, ActionTarget target)
    {
        ActionTargetType targetType = TargetType;
        if(user.Target.HasState<ReverseTargetState>()) {
            targetType = TargetType.Reverse();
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
        if (target.IsDead)
        {
            return;
        }

        target.Interact(user.Target);

        Game game = user.Target.Game;

        // The user must be a Champion: for any other type the cast yields null and GetPatch
        // throws.
        Champion champion = user.Target as Champion;
        target.AddState(new DemonState(game, user.Target, new ActionPlayer(Attack, game, champion, champion.GetPatch())
            , Buff, Name));
        game.AddEvent(new EffectEvent(target.Name, game.Frame, EffectType, -1, user.Position));
    }
}
