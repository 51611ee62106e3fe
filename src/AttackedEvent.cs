using UnityEngine;

[System.Serializable]
public class AttackedEvent : EntityEvent
{
    /// <summary>
    /// The entity was hit from the position From.
    /// </summary>
    public AttackedEvent(int entity, int frame, Vector2Int from) : base(entity, frame)
    {
        FromWrapper = new Vector2IntWrapper(from);
    }

    public Vector2IntWrapper FromWrapper;
    public Vector2Int From => FromWrapper.Value;
}
