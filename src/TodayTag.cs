/// <summary>
/// Day flags read under the names of what they allow.
/// </summary>
public static class TodayTag
{
    /// <summary>
    /// Days on which recruits may be signed.
    /// </summary>
    public const int RecruitProcess = (int)DayType.RecruitPeriod;
}
