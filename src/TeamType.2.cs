/// <summary>
/// The two match sides.
/// </summary>
public enum TeamType {
    Blue, Red
}
