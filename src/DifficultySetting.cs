/*
 * Holds per-difficulty bonuses for team stats, experience, relative values and a limit, plus a
 * replacement property config. Each getter returns zero or the base property on Normal, the Hard
 * entry on Hard, and the Unfair entry for Unfair or any other difficulty value.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Newtonsoft.Json;


[CreateAssetMenu(fileName = "DifficultyConfig", menuName = "DataConfig/DifficultyConfig")]
public class DifficultySetting : ScriptableObject
{
    public List<int> StatHardAdd;
    public List<int> StatUnfairAdd;

    public List<int> ExpHardAdd;
    public List<int> ExpUnfairAdd;

    public List<int> RelativeHardAdd;
    public List<int> RelativeUnfairAdd;

    public int LimitHardAdd;
    public int LimitUnfairAdd;

    public PropertyConfig HardProperty;
    public PropertyConfig UnfairProperty;

    /// <summary>
    /// teamStatLevel indexes the chosen list directly, so on Hard and Unfair it must lie inside
    /// that list's range; on Normal it is not read. For example, Hard with level 2 returns
    /// StatHardAdd[2].
    /// </summary>
    public int GetStat(GameDifficulty diff, int teamStatLevel)
    {
        switch (diff)
        {
            case GameDifficulty.Normal: return 0;
            case GameDifficulty.Hard: return StatHardAdd[teamStatLevel];
            case GameDifficulty.Unfair:
            default: return StatUnfairAdd[teamStatLevel];
        }
    }
    public int GetExp(GameDifficulty diff, int teamStatLevel)
    {
        switch (diff)
        {
            case GameDifficulty.Normal: return 0;
            case GameDifficulty.Hard: return ExpHardAdd[teamStatLevel];
            case GameDifficulty.Unfair:
            default: return ExpUnfairAdd[teamStatLevel];
        }
    }

    public int GetRelative(GameDifficulty diff, int teamStatLevel)
    {
        switch (diff)
        {
            case GameDifficulty.Normal: return 0;
            case GameDifficulty.Hard: return RelativeHardAdd[teamStatLevel];
            case GameDifficulty.Unfair:
            default: return RelativeUnfairAdd[teamStatLevel];
        }
    }
    /// <summary>
    /// The limit bonus is a single value per difficulty and does not depend on team level.
    /// </summary>
    public int GetLimit(GameDifficulty diff)
    {
        switch (diff)
        {
            case GameDifficulty.Normal: return 0;
            case GameDifficulty.Hard: return LimitHardAdd;
            case GameDifficulty.Unfair:
            default: return LimitUnfairAdd;
        }
    }
    /// <summary>
    /// Normal keeps the caller's property config, while the harder settings replace it outright
    /// rather than adding to it.
    /// </summary>
    public PropertyConfig GetProperty(GameDifficulty diff, PropertyConfig baseProp)
    {
        switch (diff)
        {
            case GameDifficulty.Normal: return baseProp;
            case GameDifficulty.Hard: return HardProperty;
            case GameDifficulty.Unfair:
            default: return UnfairProperty;
        }
    }
}
