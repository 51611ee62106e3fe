/*
 * Runs one timed action on an entity. The constructor fixes a start frame and an end frame scaled
 * by speed. Each Run applies every effect whose scaled apply frame equals the frames elapsed since
 * the start. After any effect lands, it reports ult use and marks the target's last-attacked frame
 * when the teams differ. A basic attack on a champion with the thorn property also puts a
 * three-second ThornState on the target. OnEnd lets the player data finish, and it reports a
 * cancel when the action stops before its end frame.
 */
using System.Linq;
using UnityEngine;

public class ActionState : State
{
    Game Game;
    int StartFrame;
    int EndFrame;
    ActionPlayer Data;
    Targetable User;
    ActionTarget Target;
    int Speed;
    bool ZeroCheck;

    public override bool BlockAct => !Data.Action.CanOverlap;
    public override bool IsEnd => Game.Frame >= EndFrame;
    public override bool IsCancelFromHit => true;
    public override bool RunOnEndFrame => true;
    public string PlayerName => Data.Name;
    public Action Action => Data.Action;

    public ActionState(Game game, ActionPlayer data, Targetable user, ActionTarget target, int speed)
    {
        Game = game;
        StartFrame = Game.Frame;
        Data = data;
        Speed = speed;
        EndFrame = StartFrame + Formula.ApplySpeed(Data.EndFrame, Speed);
        User = user;
        Target = target;
    }

    public override void Run(Targetable c)
    {
        int calced = Game.Frame - StartFrame;

        // ZeroCheck keeps frame-zero effects from applying twice when Run is called more than once
        // on the start frame.
        if (calced == 0 && ZeroCheck) return;

        ZeroCheck = true;

        ActionTarget applyAct = new ActionTarget(User);
        bool isApplied = false;

        foreach (ActionEffect a in Data.Effects)
        {
            int applyFrame = a.ApplyFrame;
            if(applyFrame >= 1)
            {
                // Effects at frame 0 or below keep their raw frame. Positive frames are scaled by
                // speed and clamped so they land before the end frame: start 100 and end 110 allow
                // frames 1 to 9.
                applyFrame = Mathf.Clamp(Formula.ApplySpeed(a.ApplyFrame, Speed), 1, Mathf.Max(1, EndFrame - 1 - StartFrame));
            }

            if (applyFrame == calced)
            {
                if(a.CanUseTo(applyAct, Target) || a.MustApply)
                {
                    a.Apply(applyAct, Target);
                    isApplied = true;
                }
            }
        }

        if(isApplied && Data.Action.IsUlt)
        {
            Game.AddEvent(new UltApplyEvent(User.Name, Game.Frame));
        }

        // The target's team is compared with the team of the ActionTarget built from User, so only
        // cross-team hits update LastActionAttackedFrame.
        if (isApplied && Target.Target.Team != applyAct.Target.Team)
        {
            Target.Target.LastActionAttackedFrame = Game.Frame;

            if(Data.Action.Name == "BaseAttack")
            {
                if(applyAct.Target is Champion champ)
                {
                    if(champ.Athlete?.HasProperty<AthleteThornProperty>() ?? false)
                    {
                        Target.Target.AddState(new ThornState(Game, applyAct.Target, Game.Config.Setting.FramePerSecond * 3));
                    }
                }
            }
        }
    }

    public override void OnEnd(Targetable c)
    {
        base.OnEnd(c);
        Data.OnEnd();

        // IsEnd is still false here when the state is removed before its end frame, for example
        // when a hit cancels it, and only that case reports a cancel.
        if(!IsEnd)
        {
            Game.AddEvent(new CancelEvent(User.Name, Game.Frame, Data.Action.Name));
        }
    }
}
