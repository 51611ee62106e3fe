/*
 * Serializable EntityEvent carrying an integer Time and a From point stored through
 * Vector2IntWrapper.
 */
using UnityEngine;

[System.Serializable]
public class HitEvent : EntityEvent
{
    public HitEvent(int entity, int frame,int time, Vector2Int from) : base(entity, frame)
    {
        Time = time;
        FromWrapper = new Vector2IntWrapper(@from);
    }

    public int Time;
    public Vector2IntWrapper FromWrapper;
    public Vector2Int From => FromWrapper.Value;
}
