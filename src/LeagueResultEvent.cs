/// <summary>
/// Event data for a league finish: level, rank, and games won and lost.
/// </summary>
public struct LeagueResultEvent
{
    public int ID;
    public int Level;
    public int Rank;
    public int WinGame;
    public int LoseGame;
}
