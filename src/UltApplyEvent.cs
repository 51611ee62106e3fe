/// <summary>
/// Serializable EntityEvent with no data beyond its entity and frame.
/// </summary>
[System.Serializable]
public class UltApplyEvent : EntityEvent
{
    public UltApplyEvent(int entity, int frame) : base(entity, frame)
    {
    }
}
