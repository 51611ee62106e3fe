/*
 * Applies its effects count times, once every Period frames, starting startDelay frames after
 * construction. They go from the source to the fixed target, or to the holder when no target is
 * given. It sends an effect-end event when it finishes. Ticks that fall while the holder is dead
 * are skipped and not counted, so the state lasts longer.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class RandomState : State
{
    Game Game;
    int StartFrame, Period, RemainCount;
    Targetable From;
    List<ActionEffect> Effects;
    Targetable To;
    string EffectName;

    public override bool IsEnd => RemainCount == 0;

    public RandomState(Targetable from, Targetable to, int startDelay, int period, int count, List<ActionEffect> effects, string effectName)
    {
        this.From = from;
        this.To = to;
        this.Game = From.Game;
        this.StartFrame = Game.Frame + startDelay;
        this.RemainCount = count;
        this.Period = period;
        this.Effects = effects;
        this.EffectName = effectName;
    }

    public override void Run(Targetable c)
    {
        if (c.IsDead)
        {
            return;
        }

        base.Run(c);
        int now = Game.Frame - StartFrame;
        // The negative check is needed because C# remainders keep the sign. During the delay, a
        // now of -5 with Period 5 gives 0.
        if (now % Period != 0 || now < 0) return;
        RemainCount--;

        foreach (var effect in Effects)
        {
            effect.Apply(new ActionTarget(From), new ActionTarget(this.To ?? c));
        }
    }

    public override void OnEnd(Targetable c)
    {
        Game.AddEvent(new EffectEndEvent(c.Name, this.Game.Frame, EffectName));
    }
}
