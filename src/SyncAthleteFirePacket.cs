/*
 * Carries a team number and the ID of a fired athlete.
 */
using System;

[Serializable]
public class SyncAthleteFirePacket : TFMPacket
{
    public int Team;
    public int ID;
}
