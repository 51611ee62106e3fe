/*
 * Lasts Duration frames from construction and adds no per-frame behaviour of its own. When it
 * ends, it removes its named effect if one was given.
 */
using UnityEngine;

public class ReverseTargetState : State
{
    protected Game Game;
    protected int StartFrame;
    protected int Duration;

    public StatBuff Buff;
    string Effect;

    public override bool IsEnd => this.Game.Frame >= StartFrame + Duration;

    public ReverseTargetState(Game game, int duration, string effect)
    {
        this.Game = game;
        this.StartFrame = this.Game.Frame;
        this.Duration = duration;
        this.Effect = effect;
    }

    public override void OnEnd(Targetable c)
    {
        if (Effect != null && Effect != "")
        {
            Game.AddEvent(new EffectRemoveEvent(c.Name, Game.Frame, Effect));
        }
    }
}
