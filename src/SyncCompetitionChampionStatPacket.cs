/*
 * Carries a CompetitionChampionStat and the store ID it's set under.
 */
using System;

[Serializable]
public class SyncCompetitionChampionStatPacket : TFMPacket
{
    public int ID;
    public CompetitionChampionStat Stat;
}
