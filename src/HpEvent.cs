/// <summary>
/// Serializable EntityEvent carrying an integer Delta and an IgnoreDefence flag.
/// </summary>
[System.Serializable]
public class HpEvent : EntityEvent
{
    public HpEvent(int entity, int frame, int delta, bool ignoreDefence) : base(entity, frame)
    {
        Delta = delta;
        IgnoreDefence = ignoreDefence;
    }

    public int Delta;
    public bool IgnoreDefence;
}
