/// <summary>
/// Blocks a target's actions for Duration frames counted from creation, and does nothing else.
/// </summary>
public class SpawnBlockActionState : State {
    private Game Game;
    private int StartFrame;
    private int Duration;

    public override bool BlockAct => true;
    public override bool IsEnd => Game.Frame >= StartFrame + Duration;

    public SpawnBlockActionState(Game game, int duration) {
        Game = game;
        StartFrame = game.Frame;
        Duration = duration;

    }
}
