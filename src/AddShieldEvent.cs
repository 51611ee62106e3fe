/// <summary>
/// Serializable EntityEvent that adds one integer Value to its entity and frame.
/// </summary>
[System.Serializable]
public class AddShieldEvent : EntityEvent
{
    public AddShieldEvent(int entity, int frame, int value) : base(entity, frame)
    {
        Value = value;
    }

    public int Value;
}
