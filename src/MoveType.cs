/// <summary>
/// Movement modes for actions; Normal is an alias of Move.
/// </summary>
public enum MoveType {
    Move,
    Normal = Move,
    MoveAni,
    Teleport,
    Dir,
    ReverseDir,
    DirTeleport,
    MoveToPos,
    DirLine,
}
