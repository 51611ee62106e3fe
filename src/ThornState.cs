/// <summary>
/// A timed debuff that applies a HealedMult of -30. A second ThornState extends the existing one by
/// its duration and ends at once, so stacking lengthens it.
/// </summary>
public class ThornState : AddStatState {
    public ThornState(Game game, Targetable caster, int duration) : base(game, caster, duration, false, new StatBuff { HealedMult = -30 }, null, null) {
    }

    public override void OnStart(Targetable c)
    {
        var cState = c.FindState<ThornState>();
        if (cState != null && cState != this) {
            cState.Duration += Duration;
            Duration = 0;
        }
    }

}
