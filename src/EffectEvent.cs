/*
 * Serializable effect event carrying an effect type, a time, a caster id and two points: the
 * casted point and a spawn offset, each stored through Vector2IntWrapper.
 */
using UnityEngine;

[System.Serializable]
public class EffectEvent : EntityEvent
{
    /// <summary>
    /// Defaults to false; neither constructor sets it.
    /// </summary>
    public bool IsSeparate = false;
    
    public EffectEvent(int entity, int frame, string type, int time, Vector2Int casted) : base(entity, frame)
    {
        Type = type;
        Time = time;
        CastedWrapper = new Vector2IntWrapper(casted);
        // The short form fixes the spawn offset at zero and leaves Caster at 0.
        SpawnOffsetWrapper = new Vector2IntWrapper(Vector2Int.zero);
    }

    public EffectEvent(int entity, int frame, string type, int time, int caster, Vector2Int casted, Vector2Int spawn) : base(entity,
        frame)
    {
        Type = type;
        Time = time;
        Caster = caster;
        CastedWrapper = new Vector2IntWrapper(casted);
        SpawnOffsetWrapper = new Vector2IntWrapper(spawn);
    }

    public string Type;
    public int Time;
    public int Caster;
    
    public Vector2IntWrapper CastedWrapper;
    public Vector2IntWrapper SpawnOffsetWrapper;
    public Vector2Int Casted => CastedWrapper.Value;
    public Vector2Int SpawnOffset => SpawnOffsetWrapper.Value;
}
