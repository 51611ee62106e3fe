/*
 * Settings for a multiplayer league with defaults: two rounds, a playoff, 500 starting gold,
 * league level 1, and expansion, patches and new champions turned on.
 */
using System;
[Serializable]
public class MultiLeagueConfig
{
    public int Round = 2;
    public bool RunPlayoff = true;
    public int StartGold = 500;
    public string ChampionUseType;
    public UsingChampData UseData;
    public string ChampionBalanceType;
    public BalanceChampData BalanceData;
    public int LeagueLevel = 1;
    public bool IsExpand = true;
    public bool IsPatch = true;
    public bool AddNewChampion = true;
}
