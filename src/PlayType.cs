/// <summary>
/// Play modes: One, Balance or All.
/// </summary>
public enum PlayType {
    One,
    Balance,
    All
}
