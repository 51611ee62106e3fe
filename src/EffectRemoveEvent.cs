/// <summary>
/// Serializable EntityEvent that adds a single Type string to its entity and frame.
/// </summary>
[System.Serializable]
public class EffectRemoveEvent : EntityEvent
{
    public EffectRemoveEvent(int entity, int frame, string type) : base(entity, frame)
    {
        Type = type;
    }

    public string Type;
}
