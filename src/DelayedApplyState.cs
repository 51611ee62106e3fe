/// <summary>
/// Calls Act once, on the frame exactly Delay frames after creation. IsEnd uses a strict
/// greater-than, so the state ends on the frame after firing. Setting the cancel flag lets states
/// that clear hit-cancellable states remove it before it fires.
/// </summary>
public class DelayedApplyState : State {
    private int Delay;
    private int StartFrame;
    private ActFunc Act;
    private Game Game;
    private bool CancelFromHit;

    public override bool IsCancelFromHit => CancelFromHit;

    public override bool IsEnd => Game.Frame > StartFrame + Delay;

    public DelayedApplyState(int delay, Game game, bool canelFromHit, ActFunc act) {
        Delay = delay;
        Game = game;
        Act = act;
        CancelFromHit = canelFromHit;
        StartFrame = game.Frame;
    }

    public override void Run(Targetable c) {
        if (Game.Frame == StartFrame + Delay) {
            Act();
        }
    }

    public delegate void ActFunc();
}
