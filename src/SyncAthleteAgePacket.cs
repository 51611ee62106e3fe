/*
 * Carries an athlete ID and the Age written onto that athlete.
 */
using System;

[Serializable]
public class SyncAthleteAgePacket : TFMPacket
{
    public int ID;
    public int Age;
}
