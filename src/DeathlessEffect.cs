/*
 * Grants a DeathlessState for Duration. With the Single range type it picks the user or the given
 * target by the possibly reversed TargetType. With other range types it grants the state to every
 * live entity that CanUseTo accepts. Use skips dead targets and has the target interact with the
 * user before adding the state.
 */
using System;
using UnityEngine;

[CreateAssetMenu(fileName = "Deathless", menuName = "AddStatConfig/DeathlessEffect")]
public class DeathlessEffect : ActionEffect
{
    public int Duration;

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
                // CanUseTo reverses the type on its own, so the reversal above applies only to the
                // Single path.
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

        target.AddState(new DeathlessState(game, Duration));
    }
}
