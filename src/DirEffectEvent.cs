/*
 * EffectEvent built through the short base constructor that adds a Goal point, so Caster stays 0
 * and the spawn offset stays zero.
 */
using UnityEngine;

[System.Serializable]
public class DirEffectEvent : EffectEvent
{
    public DirEffectEvent(int entity, int frame, string type, int time, Vector2Int casted, Vector2Int goal) : base(entity, frame, type, time, casted)
    {
        GoalWrapper = new Vector2IntWrapper(goal);
    }
    public Vector2IntWrapper GoalWrapper;
    public Vector2Int Goal => GoalWrapper.Value;
}
