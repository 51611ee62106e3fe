/// <summary>
/// A match schedule's progress, with its blue and red scores.
/// </summary>
public struct ScheduleProgressResult {
    public float Progress;
    public int BlueScore;
    public int RedScore;
    public MatchSchedule Schedule;
}
