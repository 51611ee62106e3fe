/// <summary>
/// Serializable EntityEvent that adds a single Name string to its entity and frame.
/// </summary>
[System.Serializable]
public class SfxEvent : EntityEvent
{
    public SfxEvent(int entity, int frame, string name) : base(entity, frame)
    {
        Name = name;
    }

    public string Name;
}
