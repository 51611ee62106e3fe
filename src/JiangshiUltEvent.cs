/// <summary>
/// Serializable EntityEvent with no data beyond its entity and frame.
/// </summary>
[System.Serializable]
public class JiangshiUltEvent : EntityEvent
{
    public JiangshiUltEvent(int entity, int frame) : base(entity, frame)
    {
    }
}
