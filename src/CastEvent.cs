/*
 * Serializable EntityEvent carrying an integer Casted id and a Position stored through
 * Vector2IntWrapper and read back as Vector2Int.
 */
using UnityEngine;

[System.Serializable]
public class CastEvent : EntityEvent
{
    public CastEvent(int entity, int frame, int casted, Vector2Int position) : base(entity, frame)
    {
        Casted = casted;
        PositionWrapper = new Vector2IntWrapper(position);
    }
    
    public int Casted;
    public Vector2IntWrapper PositionWrapper;
    public Vector2Int Position => PositionWrapper.Value;
}
