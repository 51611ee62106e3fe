using UnityEngine;

[System.Serializable]
public class MoveEvent : EntityEvent
{
    /// <summary>
    /// The entity is now at Next; IsAni marks a move drawn with the special run animation.
    /// </summary>
    public MoveEvent(int entity, int frame, Vector2Int next, bool isAni) : base(entity, frame)
    {
        NextWrapper = new Vector2IntWrapper(next);
        IsAni = isAni;
    }

    public Vector2IntWrapper NextWrapper;
    public bool IsAni;
    public Vector2Int Next => NextWrapper.Value;
}
