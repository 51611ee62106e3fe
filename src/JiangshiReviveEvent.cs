/// <summary>
/// Serializable EntityEvent with no data beyond its entity and frame.
/// </summary>
[System.Serializable]
public class JiangshiReviveEvent : EntityEvent
{
    public JiangshiReviveEvent(int entity, int frame) : base(entity, frame)
    {
    }
}
