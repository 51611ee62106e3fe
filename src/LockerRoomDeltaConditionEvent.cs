/// <summary>
/// Event data: a condition change of Delta for the given ID.
/// </summary>
public struct LockerRoomDeltaConditionEvent
{
    public int ID;
    public int Delta;
}
