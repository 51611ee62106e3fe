[System.Serializable]
public class RemoveEntityEvent : EntityEvent
{
    /// <summary>
    /// The entity left the game; its view is destroyed.
    /// </summary>
    public RemoveEntityEvent(int entity, int frame) : base(entity, frame)
    {
    }
}
