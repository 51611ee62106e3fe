/// <summary>
/// Event data for one champion's use: team, outcome, kills, assists and deaths.
/// </summary>
public struct ChampUseEvent {
    public bool IsWin;
    public int Team;
    public string Name;
    public int Kill;
    public int Assist;
    public int Death;
}
