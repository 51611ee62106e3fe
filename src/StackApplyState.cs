/*
 * Repeats a list of effects every Period frames. The number of repeats grows with the caster's
 * action stack. While it runs, the holder keeps super armor and its actions are blocked. Hits do
 * not cancel it, and when the count runs out it can fire an end trigger and reset the caster's
 * stack.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class StackApplyState : AddStatState
{
    int Period, RemainCount;
    Targetable From;
    List<ActionEffect> Effects;
    ActionTarget To;
    string EndTrigger;
    bool ResetStack;

    public override bool BlockAct => true;

    public override bool IsEnd => RemainCount == 0;

    public override bool IsCancelFromHit => false;

    public StackApplyState(Targetable from, ActionTarget to, int startDelay, int period, int minCount, int countPerStack, List<ActionEffect> effects, string endTrigger, bool resetStack) : base(from.Game, from, -1, false, new StatBuff { SuperArmor = true }, null)
    {
        this.From = from;
        this.To = to;
        this.StartFrame = Game.Frame + startDelay;
        // The count is minCount plus countPerStack for each stack held. With 2, 1 and three
        // stacks, five ticks run. Having no ActionStackState counts as zero stacks.
        this.RemainCount = minCount + countPerStack * (from.FindState<ActionStackState>()?.Stack ?? 0);
        this.Period = period;
        this.Effects = effects;
        this.EndTrigger = endTrigger;
        this.ResetStack = resetStack;
    }

    public override void Run(Targetable c)
    {
        if (c.IsDead)
        {
            return;
        }

        base.Run(c);

        int now = Game.Frame - StartFrame;
        if (now == 0 && ResetStack)
        {
            // Reports the total run time once, at the first tick; five ticks of 10 frames send 50.
            Game.AddEvent(new StackApplyEvent(c.Name, Game.Frame, RemainCount * Period));
        }

        if (now % Period != 0 || now < 0)
        {
            return;
        }

        RemainCount--;

        foreach (var effect in Effects)
        {
            effect.Apply(new ActionTarget(From), To ?? new ActionTarget(c));
        }
    }

    public override void OnEnd(Targetable c)
    {
        if (EndTrigger != "")
        {
            Game.AddEvent(new TriggerEvent(From.Name, Game.Frame, EndTrigger));
            Game.AddEvent(new StackResetEvent(From.Name, Game.Frame));
        }
    }
}
