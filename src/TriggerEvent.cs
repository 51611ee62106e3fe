/// <summary>
/// Serializable EntityEvent carrying a Trigger string and an optional Audio string that defaults to
/// null.
/// </summary>
[System.Serializable]
public class TriggerEvent : EntityEvent
{
    public TriggerEvent(int entity, int frame, string trigger, string audio = null) : base(entity, frame)
    {
        Trigger = trigger;
        Audio = audio;
    }

    public string Trigger;
    public string Audio;
}
