/*
 * Carries an athlete ID and the AthleteBelong value assigned to it.
 */
using System;

[Serializable]
public class SyncAthleteBelongPacket : TFMPacket
{
    public int ID;
    public AthleteBelong Belong;
}
