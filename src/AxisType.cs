/// <summary>
/// Two navigation axes, LNav and RNav, as named values.
/// </summary>
public enum AxisType {
    LNav,
    RNav
}
