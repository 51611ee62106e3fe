/// <summary>
/// How an action selects its area.
/// </summary>
public enum ActionRangeType {
    Nearest, Range, Random, Line, HalfCircle,
    // The one chosen target; both names stand for Nearest.
    Single = Nearest, Target = Nearest,
}
