/// <summary>
/// Serializable EntityEvent that adds a TeamType to its entity and frame.
/// </summary>
[System.Serializable]
public class KillEvent : EntityEvent
{
    public KillEvent(int entity, int frame, TeamType team) : base(entity, frame)
    {
        Team = team;
    }

    public TeamType Team;
}
