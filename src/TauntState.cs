/// <summary>
/// Holds the taunting Target for Duration frames from creation and exposes it publicly. It has no
/// logic of its own.
/// </summary>
public class TauntState : State {
    public Targetable Target;
    private Game Game;

    private int StartFrame;
    private int Duration;

    public override bool IsEnd => Game.Frame >= StartFrame + Duration;

    public TauntState(Targetable target, int duration) {
        Game = target.Game;
        Target = target;
        StartFrame = Game.Frame;
        Duration = duration;
    }
}
