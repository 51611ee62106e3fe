/*
 * Names the athlete whose training points OnResetTrainingPoint resets, after an ownership check.
 */
using System;

[Serializable]
public class ResetTrainingPointPacket : TFMPacket
{
    public int ID;
}
