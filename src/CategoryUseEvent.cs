/// <summary>
/// Event data: a team's use of a champion category and whether it won.
/// </summary>
public struct CategoryUseEvent {
    public int MyTeam;
    public bool IsWin;
    public ChampionCategory Category;
}
