/*
 * Knocks a target along a fixed velocity, then holds it with actions blocked until Duration ends.
 * Starting it removes hit-cancellable states.
 */
using UnityEngine;

public class ForceMoveState : State {
    private Game Game;
    private int StartFrame;
    private int Duration;
    private int MoveDuration;
    private Vector2Int Speed;

    public override bool BlockAct => true;
    public override bool IsEnd => Game.Frame >= StartFrame + Duration;

    public ForceMoveState(Game game, int moveDuration, int duration, Vector2Int speed) {
        Game = game;
        StartFrame = game.Frame;
        MoveDuration = moveDuration;
        Duration = duration;
        Speed = speed;
    }

    public override void OnStart(Targetable c) {
        c.RemoveState(s => s.IsCancelFromHit);
    }

    public override void Run(Targetable c) {
        // The check is inclusive. Example: with MoveDuration 3 and Speed (5, 0), it moves on up to
        // 4 frames, 20 units. A MoveEvent is still sent each frame after movement stops.
        if (Game.Frame <= StartFrame + MoveDuration) c.Position += Speed;
        Game.AddEvent(new MoveEvent(c.Name, Game.Frame, c.Position, false));
    }
}
