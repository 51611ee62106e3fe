/// <summary>
/// Match phases with explicit values 0 to 7, so Select sorts after EndMatch.
/// </summary>
public enum MatchPhase {
    BanPick = 0,
    Ready = 1,
    InMatch = 2,
    EndMatch = 3,
    Select = 4,
    WaitBanPick = 5,
    Tutorial = 6,
    LockerRoom = 7,
}
