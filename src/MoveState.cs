/*
 * Moves the holder from its position at start toward End over Duration frames, in one of several
 * modes: steps along the initial direction, steps away from it, linear interpolation, or a jump on
 * the last step. Each frame clamps the position inside the field and reports it with a move or
 * teleport event. Starting a move cuts short any other MoveState that the holder has.
 */
using System;
using System.Linq;
using UnityEngine;

public class MoveState : State, ICCState
{
    Game Game;

    Vector2Int Start;
    Vector2Int End;
    int StartFrame;
    int Duration;
    int Speed;
    MoveType Type;
    bool IsBlockAct;

    public bool IsCC { get; }

    public override bool IsEnd => this.Game.Frame >= StartFrame + Duration;

    public override bool IsCancelFromHit => true;

    public override bool BlockAct => IsBlockAct;

    public MoveState(Game game, Vector2Int end, int duration, int speed, MoveType type, bool isBlockAct = false, bool isCC = false)
    {
        this.Game = game;
        this.StartFrame = this.Game.Frame;
        this.End = end;
        this.Duration = duration;
        this.Speed = speed;
        this.Type = type;
        this.IsBlockAct = isBlockAct;
        this.IsCC = isCC;
    }

    public override void OnStart(Targetable c)
    {
        var state = c.FindState<MoveState>();
        if (state != null)
        {
            if (state != this)
            {
                // A zero duration ends the older move at once and also suppresses its stop event
                // in OnEnd.
                state.Duration = 0;
            }
        }

        // Start is taken when the state begins, not in the constructor, so the path starts from
        // where the holder actually is.
        this.Start = c.Position;
    }

    public override void Run(Targetable c)
    {
        // Steps count from 1, so the frame equal to StartFrame is step 1 and step Duration is the
        // last one that moves.
        int duration = Game.Frame - StartFrame + 1;

        if (duration > Duration) return;

        Vector2Int vec = End - Start;
        if (Type == MoveType.Dir)
        {
            var v = new Vector2(vec.x, vec.y);
            v.Normalize();
            // The step shrinks near End but stays at least 3 and at most Speed. With Speed 10 and
            // 5 units left, the step is 5. The direction stays that of the original Start-to-End
            // vector.
            int speed = Mathf.Min(Mathf.Max(3, Mathf.FloorToInt(Vector2.Distance(End, c.Position))), Speed);
            c.Position = new Vector2Int((int)(c.Position.x + v.x * speed), (int)(c.Position.y + v.y * speed));
        }
        else if (Type == MoveType.ReverseDir)
        {
            var v = new Vector2(-vec.x, -vec.y);
            v.Normalize();
            c.Position = new Vector2Int((int)(c.Position.x + v.x * Speed), (int)(c.Position.y + v.y * Speed));
        }
        else if (Type == MoveType.Teleport || Type == MoveType.DirTeleport)
        {
            // The holder stays at Start until the final step, then jumps straight to End.
            Vector2Int next = duration == Duration ? Start + vec : Start;
            c.Position = next;
        }
        else
        {
            // Multiplying before dividing keeps integer precision. With vec (100, 0) and Duration
            // 4, step 1 lands at Start plus (25, 0).
            Vector2Int next = Start + vec * duration / Duration;
            c.Position = next;
        }

        int width = Game.Config.Setting.Width;
        int height = Game.Config.Setting.Height;
        int radius = Game.Config.Setting.Radius;
        c.Position.x = Mathf.Clamp(c.Position.x, radius, width - radius);
        c.Position.y = Mathf.Clamp(c.Position.y, radius, height - radius);

        if (Type == MoveType.Normal || Type == MoveType.Dir || Type == MoveType.ReverseDir || Type == MoveType.MoveToPos || Type == MoveType.DirLine)
        {
            Game.AddEvent(new MoveEvent(c.Name, Game.Frame, c.Position, false));
        }
        else if (Type == MoveType.MoveAni)
        {
            Game.AddEvent(new MoveEvent(c.Name, Game.Frame, c.Position, true));
        }
        else if (Type == MoveType.Teleport || Type == MoveType.DirTeleport)
        {
            Game.AddEvent(new TeleportEvent(c.Name, Game.Frame, c.Position));
        }
    }

    public override void OnEnd(Targetable c)
    {
        if (this.Duration == 0) return;
        this.Game.AddEvent(new StopEvent(c.Name, Game.Frame));
    }
}
