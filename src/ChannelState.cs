/*
 * Channels a skill from From: actions are blocked for Duration frames, Effects are applied every
 * Period frames, and EndEffects are applied when the channel ends. Because IsCancelFromHit is
 * true, states that clear hit-cancellable states on start remove it. When EffectType is not empty,
 * an end event is sent.
 */
using System.Collections.Generic;

public class ChannelState : State {
    private Game Game;
    private int StartFrame;
    private int Period;
    private int Duration;
    private Targetable From;

    private List<ActionEffect> Effects, EndEffects;
    private string EffectType;

    public override bool IsEnd => Game.Frame >= StartFrame + Duration;
    public override bool BlockAct => true;
    public override bool IsCancelFromHit => true;

    public ChannelState(Targetable from, int duration, int period, List<ActionEffect> effects, List<ActionEffect> endEffects, string effectType) {
        From = from;
        Game = From.Game;
        StartFrame = Game.Frame;
        Duration = duration;
        Period = period;
        Effects = effects;
        EndEffects = endEffects;
        EffectType = effectType;
    }

    public override void Run(Targetable c) {
        base.Run(c);
        int delta = Game.Frame - StartFrame;
        // A delta of 0 passes, so effects fire on the start frame too. For example, Period 10
        // fires at deltas 0, 10 and 20. Period must not be zero.
        if (delta % Period != 0 || delta < 0) return;
        foreach (var effect in Effects) {
            effect.Apply(new ActionTarget(From), new ActionTarget());
        }
    }

    public override void OnEnd(Targetable c) {
        base.OnEnd(c);
        foreach (var effect in EndEffects) {
            effect.Apply(new ActionTarget(From), new ActionTarget());
        }
        if (EffectType != "") Game.AddEvent(new EffectEndEvent(From.Name, Game.Frame, EffectType));
    }
}
