/*
 * Applies a timed or permanent stat buff. With the Single range type it buffs either the user or
 * the given target. With any other range type it visits every live entity and buffs each one
 * CanUseTo accepts. Use skips dead targets. When Name is set it also skips targets that already
 * hold an AddStatState of that name, so a named buff neither stacks nor refreshes. For scoring the
 * effect is worth a flat 2.
 */
using System;
using UnityEngine;

[CreateAssetMenu(fileName = "AddStat", menuName = "Config/AddStatEffect")]
public class AddStatEffect : ActionEffect
{
    public int Duration;
    public StatBuff Buff;
    public StatBuffCoef Coef;
    public string Name;                     // Name이 지정되면 해당 이름을 가진 버프는 하나만 존재할 수 있음.
    public string EffectType;
    public bool IsPermanent;
    public string IconType;

    public override void Apply(ActionTarget user, ActionTarget target)
    {
        if (RangeType == ActionRangeType.Single)
        {
            ActionTargetType targetType = TargetType;
            if(user.Target.HasState<ReverseTargetState>()) {
                targetType = TargetType.Reverse();
            }
            // Self, after any reversal, buffs the caster; every other type buffs the given target.
            Use(user, (targetType == ActionTargetType.Self) ? user.Target : target.Target);
        }
        else
        {
            foreach(Targetable c in user.Target.Game.GetAllLiveEntity<Targetable>((Targetable c) =>
            {
                return !c.IsDead;
            }))
            {
                // Each candidate is checked at its own current position.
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

        // An empty Name makes this search match nothing, so unnamed buffs stack freely.
        if (target.FindState((State s) =>
        {
            if (Name != "")
            {
                if (s is AddStatState addStat)
                {
                    return addStat.Name == Name;
                }
            }
            return false;
        }) != null)
        {
            return;
        }

        // The target interacts with the caster before the buff state is added.
        target.Interact(user.Target);

        Game game = user.Target.Game;

        StatBuff statBuff = new StatBuff();
        statBuff.Add(Buff);
        statBuff.Add(user.Target, Coef);
        // An empty IconType is passed on as null.
        target.AddState(new AddStatState(game, user.Target, Duration, IsPermanent, statBuff, Name, IconType == "" ? null : IconType));

        // The effect event uses Duration and starts from the user's position.
        game.AddEvent(new EffectEvent(target.Name, game.Frame, EffectType, Duration, user.Position));
    }

    protected override float EffectScore(Actionable user, ActionTarget target)
    {
        return 2;
    }
}
