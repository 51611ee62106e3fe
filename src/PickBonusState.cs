/// <summary>
/// A permanent marker that never ends and carries a constant Value of 5.
/// </summary>
public class PickBonusState : State {
    public const int Value = 5;

    public override bool IsEnd => false;

    public override bool IsPermanent => true;
}
