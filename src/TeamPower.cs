/// <summary>
/// Team power tiers; Strong is set to 3, so the value 2 has no name.
/// </summary>
public enum TeamPower {
    Weak, Middle, Strong = 3
}
