/*
 * Carries a competition ID and the team, rank and schedule ID lists of its playoff.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class SyncPlayoffPacket : TFMPacket
{
    public int ID;
    public List<int> Teams;
    public List<int> ResultRank;
    public List<int> Schedules;
}
