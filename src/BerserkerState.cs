/*
 * Gives a champion a stat buff that grows with missing HP, and swaps its BaseAttack for
 * BuffedAttack below an HP threshold. Each Run rebuilds Buff from the original buff, scaled by a
 * percentage. If an UltBerserkerState is present, that percentage is 100 minus its Cut, and the
 * strong attack is forced. The "SAttack" flag event is sent only when the attack actually changes.
 */
using UnityEngine;

public class BerserkerState : AddStatState {
    public int ApplyRatio;
    private readonly StatBuff LastBuff;

    private ActionPlayer BaseAttack;
    private ActionPlayer BuffedAttack;
    public override bool IsEnd => false;

    public BerserkerState(Game game, Targetable caster, StatBuff buff, ActionPlayer buffedAttack, int applyRatio) : base(game, caster, -1, true, buff, null, null) {
        ApplyRatio = applyRatio;
        LastBuff = buff;
        BuffedAttack = buffedAttack;
    }

    public override void OnStart(Targetable t)
    {
        base.OnStart(t);
        if (!(t is IChampionable ic)) return;
        // This captures the unswapped attack for later restoring, so OnStart must run before Run.
        BaseAttack = ic.AsChampion.Actions.Find(a => a.Name == "BaseAttack");
    }

    public override void Run(Targetable t) {
        if (!(t is IChampionable ic)) {
            return;
        }


        Champion c = ic.AsChampion;
        var ut = t.FindState<UltBerserkerState>();
        // Example: MaxHp 1000 and Hp 250 give a ratio of 75. With an ult whose Cut is 20, the
        // ratio is 80.
        int ratio = ut == null ? (c.MaxHp - c.Hp) * 100 / c.MaxHp : 100 - ut.Cut;
        Buff = LastBuff.Ratio(ratio);

        // Example: with ApplyRatio 50 and MaxHp 1000, the buffed attack applies while Hp is below
        // 500.
        if (ut != null || c.Hp < c.MaxHp * ApplyRatio / 100) {
            int index = c.Actions.FindIndex(a => a.Name == "BaseAttack");
            if (c.Actions[index] != BuffedAttack) c.Game.AddEvent(new FlagEvent(c.Name, c.Game.Frame, "SAttack", true));
            c.Actions[index] = BuffedAttack;
        } else {
            int index2 = c.Actions.FindIndex(a => a.Name == "BaseAttack");
            if (c.Actions[index2] != BaseAttack) c.Game.AddEvent(new FlagEvent(c.Name, c.Game.Frame, "SAttack", false));
            c.Actions[index2] = BaseAttack;
        }
    }

}
