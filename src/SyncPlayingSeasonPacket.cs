/*
 * Carries an athlete ID and the season written to PlayingSeason.
 */
using System;

[Serializable]
public class SyncPlayingSeasonPacket : TFMPacket
{
    public int ID;
    public int Season;
}
