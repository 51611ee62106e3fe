/// <summary>
/// Path finder move choice: none, left or right.
/// </summary>
public enum PathFinderMoveType {
    None, Left, Right
}
