/// <summary>
/// Serializable EntityEvent that adds a TeamType to its entity and frame.
/// </summary>
[System.Serializable]
public class AssistEvent : EntityEvent
{
    public AssistEvent(int entity, int frame, TeamType team) : base(entity, frame)
    {
        Team = team;
    }

    public TeamType Team;
}
