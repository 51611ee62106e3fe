/*
 * Inspector data for one competition tier: identity, reward bases, ban-pick depths, participating
 * teams, winner and runner-up rewards, per-kill and per-assist gold, and fan gains. Config looks
 * tiers up by level and searches their Teams and spare symbol.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Newtonsoft.Json;

public class CompetitionConfig : ScriptableObject
{
    public string Name;
    public int Symbol;
    public int Level;

    public int GoldBase;
    public int MaterialBase;
    public int SpareSymbol;
    public string SpareName;
    public int MaxCount;
    public int BanpickDepth;
    public int ClassicBanpickDepth;
    public List<TeamConfig> Teams;

    public Vector2Int WinItem;
    public Vector2Int SecondItem;

    public int WinGold;
    public int SecondGold;
    public int KillGold;
    public int AssistGold;

    public int FanIncStreaming;
    public int FanIncSetWin;
    public int FanIncSetLose;
}
