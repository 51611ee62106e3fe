/*
 * A crowd-control state that blocks actions until its duration has passed.
 */
using UnityEngine;

public class AirborneState : State, ICCState
{
    Game Game;
    int StartFrame;
    int Duration;    

    public bool IsCC => true;

    public override bool BlockAct => true;
    public override bool IsEnd => Game.Frame >= StartFrame + Duration;

    public AirborneState(Game game, int duration)
    {
        Game = game;
        StartFrame = game.Frame;
        Duration = duration;
    }

    public override void OnStart(Targetable c)
    {
        // Entering airborne removes every state that hits cancel, such as a running ActionState.
        c.RemoveState(s => s.IsCancelFromHit);

        // A second airborne merges into the first: its duration is added to the existing state,
        // and its own duration is zeroed so it ends at once.
        AirborneState airborne = c.FindState<AirborneState>();
        if (airborne != null && airborne != this)
        {
            airborne.Duration += Duration;
            Duration = 0;
        }
    }
}
