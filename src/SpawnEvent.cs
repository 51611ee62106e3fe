/*
 * Serializable EntityEvent carrying a Position stored through Vector2IntWrapper;
 * TargetableSpawnEvent builds on it.
 */
using UnityEngine;

[System.Serializable]
public class SpawnEvent : EntityEvent
{
    public SpawnEvent(int entity, int frame, Vector2Int position) : base(entity, frame)
    {
        PositionWrapper = new Vector2IntWrapper(position);
    }
    
    public Vector2IntWrapper PositionWrapper;
    public Vector2Int Position => PositionWrapper.Value;
}
