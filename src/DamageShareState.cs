/// <summary>
/// Links its holder to Sharing for Duration frames and carries the Ratio and Reducing values. The
/// aura creates it with a duration of 1, so it lapses one frame after the last renewal.
/// </summary>
public class DamageShareState : State {
    private Game Game;

    private int StartFrame;
    private int Duration;
    public Targetable Sharing;
    public float Ratio;
    public float Reducing;

    public override bool IsEnd => Game.Frame >= StartFrame + Duration;

    public DamageShareState(Targetable sharing, float ratio, float reducing, int duration) {
        Sharing = sharing;
        Game = sharing.Game;
        StartFrame = Game.Frame;
        Duration = duration;
        Ratio = ratio;
        Reducing = reducing;
    }
}
