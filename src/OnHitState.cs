/*
 * Carries a list of action effects and an icon for Duration frames, counted from construction. It
 * overrides no event hooks and only holds the effects until it expires.
 */
using System.Collections.Generic;
using UnityEngine;


public class OnHitState : State, IIconState
{
    readonly Game Game;
    readonly int StartFrame, Duration;
    public readonly List<ActionEffect> Effects;
    public override bool IsEnd => this.Game.Frame >= StartFrame + Duration;

    public string Icon { get; private set; }

    public OnHitState(Game game, int duration, List<ActionEffect> effects, string icon)
    {
        this.Game = game;
        this.StartFrame = this.Game.Frame;
        this.Duration = duration;
        this.Effects = effects;
        Icon = icon;
    }
}
