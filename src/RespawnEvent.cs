/*
 * Serializable EntityEvent carrying a Position stored through Vector2IntWrapper and an optional
 * Effect string that stays null unless it is given.
 */
using UnityEngine;

[System.Serializable]
public class RespawnEvent : EntityEvent
{
    public string Effect;
    
    public RespawnEvent(int entity, int frame, Vector2Int position, string effect = null) : base(entity, frame)
    {
        PositionWrapper = new Vector2IntWrapper(position);
        Effect = effect;
    }
    
    public Vector2IntWrapper PositionWrapper;
    public Vector2Int Position => PositionWrapper.Value;
}
