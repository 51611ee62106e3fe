/*
 * Serializable EntityEvent carrying a point To, stored through Vector2IntWrapper and read back as
 * a Vector2Int.
 */
using UnityEngine;

[System.Serializable]
public class ArrowEvent : EntityEvent
{
    public ArrowEvent(int entity, int frame, Vector2Int to) : base(entity, frame)
    {
        ToWrapper = new Vector2IntWrapper(to);
    }
    
    public Vector2IntWrapper ToWrapper;
    public Vector2Int To => ToWrapper.Value;
}
