/*
 * Gives the user a ChannelState holding Duration, Period, Effects and EndEffects, and announces it
 * when EffectType is set.
 */
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(fileName = "Channel", menuName = "Config/ChannelEffect")]
public class ChannelEffect : ActionEffect, IOnHit, IActionEffectOption
{
    public int Duration;
    public int Period;
    public string EffectType;
    public List<ActionEffect> Effects;
    public List<ActionEffect> EndEffects;

    public override void Apply(ActionTarget user, ActionTarget target)
    {
        Game game = user.Target.Game;
        user.Target.AddState(new ChannelState(user.Target, Duration, Period, Effects, EndEffects, EffectType));
        if (EffectType != "")
        {
            game.AddEvent(new EffectEvent(user.Target.Name, game.Frame, EffectType, Duration, user.Position));
        }
    }

    /// <summary>
    /// Returns only Effects, so EndEffects count toward neither Score nor UltScore.
    /// </summary>
    public List<ActionEffect> GetOnHitEffect()
    {
        return Effects;
    }
}
