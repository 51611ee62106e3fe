/*
 * Carries an athlete ID and the NewChamp string assigned to it.
 */
using System;

[Serializable]
public class SyncAthleteNewChampPacket : TFMPacket
{
    public int ID;
    public string NewChamp;
}
