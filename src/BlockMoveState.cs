/// <summary>
/// Roots the target: it blocks movement but not actions, counts as crowd control and shows an icon.
/// Starting it cancels hit-cancellable states. If the target already has another BlockMoveState,
/// that one is extended by this duration and this one ends at once. The Effect is removed at the
/// end.
/// </summary>
public class BlockMoveState : State, IIconState, ICCState {
    private string Effect;
    private Game Game;
    private int StartFrame;
    private int Duration;

    public bool IsCC => true;
    public override bool BlockMove => true;
    public override bool IsEnd => Game.Frame >= StartFrame + Duration;
    public string Icon => "BlockMoveState";

    public BlockMoveState(Game game, int duration, string effect) {
        Game = game;
        StartFrame = game.Frame;

        Duration = duration;
        Effect = effect;
    }

    public override void OnStart(Targetable c) {
        c.RemoveState(s => s.IsCancelFromHit);
        var cState = c.FindState<BlockMoveState>();
        if (cState != null && cState != this) {
            cState.Duration += Duration;
            Duration = 0;
        }
    }

    public override void OnEnd(Targetable c) {
        if (Effect != null && Effect != "") Game.AddEvent(new EffectRemoveEvent(c.Name, Game.Frame, Effect));
    }
}
