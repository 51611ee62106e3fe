/// <summary>
/// Event data for a game win, with kill counts and overtime and sudden-death flags.
/// </summary>
public struct GameWinEvent
{
    public int MyTeam;
    public int MyKill;
    public int EnemyKill;
    public bool IsOvertime;
    public bool IsSuddenDeath;
}
