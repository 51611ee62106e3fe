/// <summary>
/// Serializable EntityEvent that adds one integer Duration to its entity and frame.
/// </summary>
[System.Serializable]
public class StackApplyEvent : EntityEvent
{
    public StackApplyEvent(int entity, int frame, int duration) : base(entity, frame)
    {
        Duration = duration;
    }

    public int Duration;
}
