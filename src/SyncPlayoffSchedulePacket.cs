/*
 * Carries a schedule ID and the team ID set as RedTeam.
 */
using System;

[Serializable]
public class SyncPlayoffSchedulePacket : TFMPacket
{
    public int ID;
    public int RedTeam;
}
