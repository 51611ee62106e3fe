/*
 * Carries a KeepData object and the store ID it's set under.
 */
using System;

[Serializable]
public class SyncKeepDataPacket : TFMPacket
{
    public int ID;
    public KeepData Data;
}
