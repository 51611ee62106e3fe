using UnityEngine;

[System.Serializable]
public class ActionEvent : EntityEvent
{
    /// <summary>
    /// The entity starts an action: Length and Cooltime in frames (already scaled by speed), the
    /// action's name, its sound and the point it aims at.
    /// </summary>
    public ActionEvent(int entity, int frame, int length, int cooltime, string name, string sound, Vector2Int target) : base(entity, frame)
    {
        Length = length;
        Cooltime = cooltime;
        Name = name;
        Sound = sound;
        TargetWrapper = new Vector2IntWrapper(target);
    }

    public int Length;
    public int Cooltime;
    public string Name;
    public string Sound;
    public Vector2IntWrapper TargetWrapper;
    public Vector2Int Target => TargetWrapper.Value;
}
