/*
 * Applies its effects every Period frames, starting startDelay frames after construction. They go
 * from the source to the fixed target, or to the holder when no target is given. Unless it is
 * permanent, the state ends Duration frames after construction, so the delay counts toward the
 * duration. It can be set to be cancelled by hits, and ticks are skipped while the holder is dead.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class TimeState : State, IIconState
{
    public string Identifier;
    Game Game;
    int StartFrame, Period;
    int Duration;
    int StartDelay;
    public Targetable From;
    List<ActionEffect> Effects;
    public bool CancelFromHit;
    Targetable To;
    bool Permanent;

    /// <summary>
    /// Subtracting StartDelay measures the duration from construction. A state built at frame 100
    /// with delay 20 and duration 60 ticks from frame 120 and ends at frame 160.
    /// </summary>
    public override bool IsEnd => !this.IsPermanent && this.Game.Frame >= StartFrame + (Duration - StartDelay);
    public override bool IsCancelFromHit => CancelFromHit;
    public override bool IsPermanent => Permanent;
    public string Icon { get; }

    public TimeState(string identifier, Targetable from, Targetable to, bool cancelFromHit, int startDelay, int duration, int period, List<ActionEffect> effects, string icon, bool isPermanent)
    {
        this.Identifier = identifier;
        this.From = from;
        this.To = to;
        this.Game = From.Game;
        this.StartFrame = Game.Frame + startDelay;
        this.StartDelay = startDelay;
        this.Duration = duration;
        this.Period = period;
        this.Effects = effects;
        this.CancelFromHit = cancelFromHit;
        Icon = icon;
        this.Permanent = isPermanent;
    }

    public override void Run(Targetable c)
    {
        if (c.IsDead)
        {
            return;
        }
        base.Run(c);

        int now = Game.Frame - StartFrame;
        if (now % Period != 0 || now < 0) return;

        foreach (var effect in Effects)
        {
            effect.Apply(new ActionTarget(From), new ActionTarget(To ?? c));
        }
    }
}
