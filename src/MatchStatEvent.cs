/// <summary>
/// Serializable EntityEvent that adds an integer ID and a MatchStat to its entity and frame.
/// </summary>
[System.Serializable]
public class MatchStatEvent : EntityEvent
{
    public MatchStatEvent(int entity, int frame, int id, MatchStat stat) : base(entity, frame)
    {
        ID = id;
        Stat = stat;
    }

    public int ID;
    public MatchStat Stat;
}
