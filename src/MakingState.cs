/// <summary>
/// Making states; None is an alias of Wait, and both have the value zero.
/// </summary>
public enum MakingState {
    Wait, Making, Done, Locked,
    None = Wait,
}
