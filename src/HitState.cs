/// <summary>
/// A stun: it blocks actions, counts as crowd control and cancels hit-cancellable states on start.
/// A second HitState adds its duration to the existing one and ends at once. The Effect is removed
/// at the end.
/// </summary>
public class HitState : State, ICCState {
    private Game Game;
    private int StartFrame;
    private int Duration;
    private string Effect;

    public bool IsCC => true;
    public override bool BlockAct => true;
    public override bool IsEnd => Game.Frame >= StartFrame + Duration;

    public HitState(Game game, int duration, string effect) {
        Game = game;
        StartFrame = game.Frame;
        Duration = duration;
        Effect = effect;
    }

    public override void OnStart(Targetable c) {
        c.RemoveState(s => s.IsCancelFromHit);
        var cState = c.FindState<HitState>();
        if (cState != null && cState != this) {
            cState.Duration += Duration;
            Duration = 0;
        }
    }

    public override void OnEnd(Targetable c) {
        if (Effect != null && Effect != "") Game.AddEvent(new EffectRemoveEvent(c.Name, Game.Frame, Effect));
    }
}
