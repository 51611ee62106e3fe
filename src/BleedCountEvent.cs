/// <summary>
/// Serializable EntityEvent that adds one integer Count to its entity and frame.
/// </summary>
[System.Serializable]
public class BleedCountEvent : EntityEvent
{
    public BleedCountEvent(int entity, int frame, int count) : base(entity, frame)
    {
        Count = count;
    }

    public int Count;
}
