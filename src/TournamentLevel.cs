/// <summary>
/// Competition levels; a team in no competition counts as the lowest.
/// </summary>
public enum TournamentLevel
{
    Brass = 1,
}
