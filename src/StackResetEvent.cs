/// <summary>
/// Serializable EntityEvent with no data beyond its entity and frame.
/// </summary>
[System.Serializable]
public class StackResetEvent : EntityEvent
{
    public StackResetEvent(int entity, int frame) : base(entity, frame)
    {
    }
}
