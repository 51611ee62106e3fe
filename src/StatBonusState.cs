/// <summary>
/// A permanent holder of Attack and Defence bonus values that never ends.
/// </summary>
public class StatBonusState : State {
    public int Attack, Defence;

    public override bool IsEnd => false;

    public override bool IsPermanent => true;

    public StatBonusState(int attack, int defence) {
        Attack = attack;
        Defence = defence;
    }
}
