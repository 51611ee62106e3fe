/// <summary>
/// Serializable EntityEvent that adds one integer Value to its entity and frame.
/// </summary>
[System.Serializable]
public class RemoveShieldEvent : EntityEvent
{
    public RemoveShieldEvent(int entity, int frame, int value) : base(entity, frame)
    {
        Value = value;
    }

    public int Value;
}
