/// <summary>
/// An action-effect option that gives a range shape and an integer effect range.
/// </summary>
public interface IRange : IActionEffectOption {
    RangeShape GetRangeShape();
    int GetEffectRange();
}
