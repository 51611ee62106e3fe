/*
 * Carries a competition ID and per-athlete result rows; each row's ID names an athlete in the
 * global store.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class SyncPlayerResultData
{
    public int ID;
    public int Deal;
    public int Heal;
    public int Tank;
    public int Kill;
    public int Assist;
    public int Death;
    public int Set;
}

[Serializable]
public class SyncPlayerResultPacket : TFMPacket
{
    public int ID;
    public List<SyncPlayerResultData> Data;
}
