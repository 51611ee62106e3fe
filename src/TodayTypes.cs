/// <summary>
/// Day values beyond DayType's flags.
/// </summary>
public static class TodayTypes
{
    /// <summary>
    /// Marks a playoff match day.
    /// </summary>
    public const int PlayOff = 1 << 13;

    /// <summary>
    /// A playoff day: a league match day flagged as playoff.
    /// </summary>
    public const int SimLobby = (int)DayType.League | PlayOff;
}
