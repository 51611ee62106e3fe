/// <summary>
/// Serializable EntityEvent that adds one Active flag to its entity and frame.
/// </summary>
[System.Serializable]
public class SetActiveEvent : EntityEvent
{
    public SetActiveEvent(int entity, int frame, bool active) : base(entity, frame)
    {
        Active = active;
    }

    public bool Active;
}
