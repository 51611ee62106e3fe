/*
 * Gives targets an OnKillState holding Duration, IsPermanent, the OnlyKiller and OnlyChampion
 * flags, and the nested Effects. The target is the user or the given target for the Single range
 * type, otherwise every live entity that CanUseTo accepts. Use skips dead targets and has the
 * target interact with the user first.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(fileName = "OnKill", menuName = "AddStatConfig/OnKillEffect")]
public class OnKillEffect : ActionEffect
{
    public int Duration;
    public bool IsPermanent;
    public bool OnlyKiller;
    public bool OnlyChampion;
    public List<ActionEffect> Effects;

    public override void Apply(ActionTarget user, ActionTarget target)
    {
        ActionTargetType targetType = TargetType;
        if(user.Target.HasState<ReverseTargetState>()) {
            targetType = TargetType.Reverse();
        }

        Game game = user.Target.Game;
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

        // The target is passed both as the entity receiving the state and as the owner the state
        // is built around.
        target.AddState(new OnKillState(game, Duration, IsPermanent, OnlyKiller, OnlyChampion, target, Effects));
    }
}
