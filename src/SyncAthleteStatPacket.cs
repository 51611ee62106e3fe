/*
 * Carries an athlete ID and the AthleteStat passed to ResetStat.
 */
using System;

[Serializable]
public class SyncAthleteStatPacket : TFMPacket
{
    public int ID;
    public AthleteStat Stat;
}
