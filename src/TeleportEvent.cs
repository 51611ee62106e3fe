using UnityEngine;

[System.Serializable]
public class TeleportEvent : EntityEvent
{
    /// <summary>
    /// The entity jumps to Next without moving through the points between.
    /// </summary>
    public TeleportEvent(int entity, int frame, Vector2Int next) : base(entity, frame)
    {
        NextWrapper = new Vector2IntWrapper(next);
    }

    public Vector2IntWrapper NextWrapper;
    public Vector2Int Next => NextWrapper.Value;
}
