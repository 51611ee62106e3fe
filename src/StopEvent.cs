[System.Serializable]
public class StopEvent : EntityEvent
{
    /// <summary>
    /// The entity's move has ended.
    /// </summary>
    public StopEvent(int entity, int frame) : base(entity, frame)
    {
    }
}
