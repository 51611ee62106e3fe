/// <summary>
/// A timed buff that stores Cut. While it is present, BerserkerState uses 100 minus Cut as its
/// ratio and keeps the strong attack.
/// </summary>
public class UltBerserkerState : AddStatState {
    public int Cut;
    public UltBerserkerState(Game game, Targetable caster, int duration, bool permanent, StatBuff buff, string name, int cut) : base(game, caster, duration, permanent, buff, name, null) {
        Cut = cut;
    }
}
