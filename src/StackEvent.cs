/// <summary>
/// Serializable EntityEvent with no data beyond its entity and frame.
/// </summary>
[System.Serializable]
public class StackEvent : EntityEvent
{
    public StackEvent(int entity, int frame) : base(entity, frame)
    {
    }
}
