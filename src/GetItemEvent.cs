/// <summary>
/// Event data for a gained item: its type, ID and level.
/// </summary>
public struct GetItemEvent
{
    public int Type;
    public int ID;
    public int Level;
}
