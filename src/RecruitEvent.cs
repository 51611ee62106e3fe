/// <summary>
/// Event data carrying the ID of a recruit.
/// </summary>
public struct RecruitEvent
{
    public int ID;
}
