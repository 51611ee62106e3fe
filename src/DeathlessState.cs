/// <summary>
/// A timed marker with no behavior of its own. Poison stops at 1 HP while it is present, and the
/// vampire treats it like full health.
/// </summary>
public class DeathlessState : State {
    private readonly Game Game;
    private readonly int Duration;

    private readonly int StartFrame;

    public override bool IsEnd => Game.Frame >= StartFrame + Duration;

    public DeathlessState(Game game, int duration) {
        Game = game;
        Duration = duration;
        StartFrame = Game.Frame;
    }
}
