/*
 * Serializable EntityEvent carrying a StatBuff, a list of time-effect names and a CanAct flag, all
 * set by its constructor.
 */
using System.Collections.Generic;

[System.Serializable]
public class BuffStateEvent : EntityEvent
{
    public BuffStateEvent(int entity, int frame, bool canAct, StatBuff buff, List<string> timeEffects) : base(entity, frame)
    {
        CanAct = canAct;
        Buff = buff;
        TimeEffects = timeEffects;
    }

    public StatBuff Buff;
    public List<string> TimeEffects;
    public bool CanAct;
}
