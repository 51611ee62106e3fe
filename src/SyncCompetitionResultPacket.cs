/*
 * Carries a competition ID and the team IDs of Winner and Second.
 */
using System;

[Serializable]
public class SyncCompetitionResultPacket : TFMPacket
{
    public int ID;
    public int Winner;
    public int Second;
}
