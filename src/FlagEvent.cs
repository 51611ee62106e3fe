/// <summary>
/// Serializable EntityEvent pairing a Flag name with a boolean Value.
/// </summary>
[System.Serializable]
public class FlagEvent : EntityEvent
{
    public FlagEvent(int entity, int frame, string flag, bool value) : base(entity, frame)
    {
        Flag = flag;
        Value = value;
    }

    public string Flag;
    public bool Value;
}
