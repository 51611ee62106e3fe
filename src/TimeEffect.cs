/*
 * Places a TimeState that runs Effects over time after StartDelay and at each Period. The target
 * is resolved through the possibly reversed target type, and dead targets are skipped. The state
 * goes on the user when LiveWithCaster is set, otherwise on the resolved target.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

[CreateAssetMenu(fileName = "Time", menuName = "Config/TimeEffect")]
public class TimeEffect : ActionEffect, IOnHit, IActionEffectOption
{
    public string Identifier;
    public int Duration;
    public int Period;
    public int StartDelay;
    public string IconType;
    public string EffectType;
    public List<ActionEffect> Effects;
    public bool LiveWithCaster;
    public bool CancelWithHit;
    public bool IsPermanent;

    public override void Apply(ActionTarget user, ActionTarget target)
    {
        var reverse = TargetType;
        if (user.Target.HasState<ReverseTargetState>())
            reverse = reverse.Reverse();

        var targetTarget = reverse == ActionTargetType.Self ? user.Target : target.Target;

        var game = targetTarget.Game;
        if (targetTarget.IsDead) return;
        var owner = LiveWithCaster ? user.Target : targetTarget;

        // A non-empty Identifier first removes any TimeState on the owner with the same
        // Identifier, so reapplying refreshes the state instead of stacking it. An empty
        // Identifier lets states stack.
        if (Identifier != "")
            owner.RemoveState(s => s is TimeState friend && friend.Identifier == Identifier);

        // The state keeps both the user and the resolved target, even when the user owns it.
        owner.AddState(new TimeState(Identifier,user.Target, targetTarget, CancelWithHit, StartDelay,Duration, Period, Effects, IconType, IsPermanent));
        if (EffectType != "")
            game.AddEvent(new EffectEvent(targetTarget.Name, game.Frame, EffectType, Duration, user.Position));
    }

    public List<ActionEffect> GetOnHitEffect()
    {
        return Effects;
    }

    protected override float EffectScore(Actionable user, ActionTarget target)
    {
        return 2;
    }
}
