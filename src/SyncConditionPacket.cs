/*
 * Carries an athlete ID and the Condition value written onto it.
 */
using System;

[Serializable]
public class SyncConditionPacket : TFMPacket
{
    public int ID;
    public int Condition;
}
