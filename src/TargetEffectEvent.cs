/*
 * Effect event tied to a target id; it passes caster -1 and a zero casted point, and uses its
 * offset as the spawn offset.
 */
using UnityEngine;

[System.Serializable]
public class TargetEffectEvent : EffectEvent
{
    public TargetEffectEvent(int entity, int frame, string type,int time, int target, Vector2Int offset) : base(entity, frame,type, time, -1, Vector2Int.zero, offset)
    {
        Target = target;
    }

    public int Target;
}
