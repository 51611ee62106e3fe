/// <summary>
/// Event data for a finished game: both teams' kill counts and average stats.
/// </summary>
public struct GameResultEvent
{
    public int MyTeam;
    public int MyKill;
    public int EnemyKill;
    public double MyAverStat;
    public double EnemyAverStat;
}
