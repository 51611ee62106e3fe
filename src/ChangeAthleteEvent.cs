/// <summary>
/// Event data carrying the ID of the athlete coming in.
/// </summary>
public struct ChangeAthleteEvent {
    public int InID;
}
