/// <summary>
/// How an action selects its area.
/// </summary>
public enum ActionRangeType {
    Nearest, Range, Random, Line, HalfCircle
}
