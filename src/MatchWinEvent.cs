/// <summary>
/// Event data for a match win, with both teams' set counts.
/// </summary>
public struct MatchWinEvent
{
    public int MyTeam;
    public int MySet;
    public int EnemySet;
}
