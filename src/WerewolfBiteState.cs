/*
 * Pins a bitten target to the werewolf. Each frame the target is moved onto the werewolf's
 * position, and its actions stay blocked until the werewolf no longer has WerewolfState. If the
 * target is still alive then, it is left unable to move for BlockMoveDuration frames.
 */
using UnityEngine;

public class WerewolfBiteState : HitState
{
    Targetable Trace;
    int BlockMoveDuration;
    string Effect;

    public override bool BlockAct => true;
    public override bool IsEnd => !Trace.HasState<WerewolfState>();

    public WerewolfBiteState(Targetable c, int blockMoveDuration, string effect) : base(c.Game, -1, "")
    {
        BlockMoveDuration = blockMoveDuration;
        Trace = c;
        Effect = effect;
    }

    public override void OnStart(Targetable c)
    {
        base.OnStart(c);
        c.Game.AddEvent(new HitEvent(c.Name, c.Game.Frame, -1, Trace.Position));
        c.Game.AddEvent(new EffectEvent(c.Name, c.Game.Frame, Effect, -1, c.Position));
    }

    public override void Run(Targetable c)
    {
        c.Position = Trace.Position;
        Trace.Game.AddEvent(new MoveEvent(c.Name, Trace.Game.Frame, c.Position, false));
    }

    public override void OnEnd(Targetable c)
    {
        base.OnEnd(c);
        if (c.IsDead) return;
        c.AddState(new BlockMoveState(c.Game, BlockMoveDuration, ""));
    }
}
