/*
 * Carries an athlete ID and the Fan value written onto it.
 */
using System;

[Serializable]
public class SyncAthleteFanPacket : TFMPacket
{
    public int ID;
    public int Fan;
}
