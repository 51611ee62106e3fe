/*
 * Runs a two-phase charge with super armor and a speed bonus, and blocks the holder's own actions
 * while it runs. First the holder runs at the living, unbitten enemy with the largest x for Blue
 * or the smallest x for Red. Once within 30 units of that enemy (a squared distance of 900), it
 * bites it and switches to Return. In Return it keeps biting the next such enemy it reaches. When
 * no enemy is left, it runs to its home point and ends there. Bitten enemies are dragged along
 * until this state ends.
 */
using System;
using System.Linq;
using UnityEngine;

public class WerewolfState : AddStatState
{
    /// <summary>
    /// Inside this class, the name State means this enum and not the State base class.
    /// </summary>
    private enum State
    {
        First,
        Return,
    }

    bool End;
    State NowState;
    int BlockMoveDuration;
    string Effect;

    public override bool BlockAct => true;
    public override bool IsEnd => End;

    /// <summary>
    /// Home points sit at a quarter of the width for Blue and three quarters for Red, both at half
    /// height.
    /// </summary>
    Vector2Int BlueLast => new Vector2Int(Game.Config.Setting.Width / 4, Game.Config.Setting.Height / 2);
    Vector2Int RedLast => new Vector2Int(Game.Config.Setting.Width * 3 / 4, Game.Config.Setting.Height / 2);

    public WerewolfState(Game game, Targetable caster, int speed, int blockMove, string effect) : base(game, caster, 99999999, false, new StatBuff { SuperArmor = true, MoveSpeed = speed }, "")
    {
        NowState = State.First;
        End = false;
        BlockMoveDuration = blockMove;
        Effect = effect;
    }

    public override void OnStart(Targetable c)
    {
        base.OnStart(c);
        Game.AddEvent(new FlagEvent(c.Name, Game.Frame, "SpecialRun", true));
    }

    public override void Run(Targetable c)
    {
        // Speed after the percentage multiplier, never below 1; a speed of 20 with a 50 multiplier
        // gives 30.
        int speed = Mathf.Max(1, c.MoveSpeed * (100 + c.MoveSpeedMult) / 100);
        if (NowState == State.First)
        {
            var from = c.Position;
            var targets = Game.GetAllLiveEntity<Targetable>(e => e.Team != c.Team && !e.IsDead && !e.HasState<WerewolfBiteState>());
            // With no enemy to chase, the holder waits in place and stays in the first phase.
            if (targets.Count == 0) return;
            var target = c.Team == TeamType.Blue ? targets.MaxBy(e => e.Position.x) : targets.MinBy(e => e.Position.x);

            if (from.DistanceSq(target.Position) <= 900)
            {
                NowState = State.Return;
                target.AddState(new WerewolfBiteState(c, BlockMoveDuration, Effect));
            }
            else
            {
                var vec = target.Position - from;
                var v = new UnityEngine.Vector2(vec.x, vec.y);
                v.Normalize();
                c.Position = new Vector2Int((int)(c.Position.x + v.x * speed), (int)(c.Position.y + v.y * speed));
                Game.AddEvent(new MoveEvent(c.Name, Game.Frame, c.Position, true));
            }
        }
        else
        {
            var last = c.Team == TeamType.Blue ? BlueLast : RedLast;

            var targets = Game.GetAllLiveEntity<Targetable>(e => e.Team != c.Team && !e.IsDead && !e.HasState<WerewolfBiteState>());
            Targetable target = c.Team == TeamType.Blue ? targets.MaxBy(e => e.Position.x) : targets.MinBy(e => e.Position.x);

            var from = c.Position;
            var to = last;
            // With no unbitten enemy left, the destination becomes the home point.
            if (target != null)
            {
                to = target.Position;
            }

            if (from.DistanceSq(to) <= 900)
            {
                // Only reaching the home point ends the state. Reaching an enemy bites it, and the
                // bite state then excludes that enemy from later searches.
                if (to == last)
                {
                    End = true;
                }
                else
                {
                    target.AddState(new WerewolfBiteState(c, BlockMoveDuration, Effect));
                }
            }
            else
            {
                var vec = to - from;
                var v = new UnityEngine.Vector2(vec.x, vec.y);
                v.Normalize();
                c.Position = new Vector2Int((int)(c.Position.x + v.x * speed), (int)(c.Position.y + v.y * speed));
                Game.AddEvent(new MoveEvent(c.Name, Game.Frame, c.Position, true));
            }
        }

    }

    public override void OnEnd(Targetable c)
    {
        base.OnEnd(c);
        Game.AddEvent(new FlagEvent(c.Name, Game.Frame, "SpecialRun", false));
    }
}
