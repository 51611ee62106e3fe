/*
 * Carries Level, GoldBase, MaterialBase and the Sponser range copied into LeagueInfo.
 */
using System;

[Serializable]
public class SyncLeagueInfoPacket : TFMPacket
{
    public int Level;
    public int GoldBase;
    public int MaterialBase;
    public RangeInfo Sponser;
}
