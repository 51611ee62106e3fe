/*
 * Serializable EntityEvent that adds a single Type string to its entity and frame.
 */
using UnityEngine;

[System.Serializable]
public class HealedEvent : EntityEvent
{
    public HealedEvent(int entity, int frame, string type) : base(entity, frame)
    {
        Type = type;
    }

    public string Type;
}
