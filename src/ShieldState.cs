/// <summary>
/// A timed stat buff that carries a Shield amount. It ends when the duration expires or when Shield
/// reaches 0. Start announces the full shield, and end announces removal only of any remaining
/// amount.
/// </summary>
public class ShieldState : AddStatState {
    public int Shield;

    public override bool IsEnd => base.IsEnd || Shield <= 0;

    public override string ToString() {
        return $"{base.ToString()}, Shield = {Shield}";
    }

    public ShieldState(Game game, Targetable caster, int duration, StatBuff buff, int shield) : base(game, caster, duration, false, buff, null, null) {
        Shield = shield;
    }

    public override void OnStart(Targetable c) {
        base.OnStart(c);
        c.Game.AddEvent(new AddShieldEvent(c.Name, c.Game.Frame, Shield));
    }

    public override void OnEnd(Targetable c) {
        base.OnEnd(c);
        if (Shield > 0) c.Game.AddEvent(new RemoveShieldEvent(c.Name, c.Game.Frame, Shield));
    }
}
