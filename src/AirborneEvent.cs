using UnityEngine;

[System.Serializable]
public class AirborneEvent : EntityEvent
{
    /// <summary>
    /// The entity is knocked into the air for Time frames by a hit from From.
    /// </summary>
    public AirborneEvent(int entity, int frame, int time, Vector2Int from) : base(entity, frame)
    {
        Time = time;
        FromWrapper = new Vector2IntWrapper(from);
    }

    public int Time;
    public Vector2IntWrapper FromWrapper;
    public Vector2Int From => FromWrapper.Value;
}
