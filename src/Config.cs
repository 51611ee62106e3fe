/*
 * Root asset linking the other configuration assets, the five competition tiers and the item lists
 * by slot. Its lookups search these lists linearly by name, symbol, type or level, and FindTeam
 * also consults the TeamInfo entries in Store.Global.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

[CreateAssetMenu(fileName = "Config", menuName = "Config/Config")]
public class Config : ScriptableObject
{
    public GameConfig Game;
    public GrowthConfig Growth;
    public StreamingConfig Streaming;
    public GiftConfig Gift;
    public SpecialTrainingConfig SpecialTraining;
    public PropertyTrainingConfig PropertyTraining;
    public CompetitionLogoConfig CompetitionLogo;
    public TeamLogoConfig TeamLogo;
    public List<UpgradeConfig> Upgrades;
    public List<EntityViewInfo> ViewInfo;
    public List<EffectInfo> EffectInfo;
    public List<ButtonInfo> ButtonInfo;
    public List<AxisInfo> AxisInfo;
    public List<AthleteConfig> StartMember;
    public List<SfxInfo> Sfxs;

    public LeagueConfig Amateur;
    public LeagueConfig SemiPro;
    public LeagueConfig Pro2;
    public LeagueConfig Pro;
    public TournamentConfig Worlds;

    public DifficultySetting Difficulty;
    public HairConfig Hair;
    public SponserConfig Sponser;

    public List<ItemConfig> Headset;
    public List<ItemConfig> Controller;
    public List<ItemConfig> Chair;
    public List<ItemConfig> Uniform;

    public List<RecruitConfig> Recruits;


    public AIPlayConfig AIPlayConfig;

    /// <summary>
    /// Builds a fresh outer list on each read, always in the order headset, controller, chair,
    /// uniform.
    /// </summary>
    public List<List<ItemConfig>> Items => new List<List<ItemConfig>>()
    {
        Headset, Controller, Chair, Uniform
    };

    public T GetEntityInfo<T>(string name) where T : EntityInfo
    {
        return Game.GetEntity<T>(name);
    }

    public SfxInfo GetClip(string key)
    {
        // An empty key returns null without searching, and an unknown key also yields null from
        // Find.
        if (key == "") return null;
        return Sfxs.Find((SfxInfo info) => info.Name == key);
    }

    public TeamConfig FindTeam(string name)
    {
        // Teams are combined in tier order Amateur, SemiPro, Pro2, Pro, Worlds, so when names
        // repeat, the earlier tier's team is found first.
        var fullList = new List<TeamConfig>(Amateur.Teams);
        fullList.AddRange(SemiPro.Teams);
        fullList.AddRange(Pro2.Teams);
        fullList.AddRange(Pro.Teams);
        fullList.AddRange(Worlds.Teams);


        var team = fullList.Find((c) => c.Name == name);
        if (team) return team;

        // With no name match, this drops every team whose symbol is held by a stored TeamInfo
        // after the first one, then returns the first team left.
        foreach (var other in Store.Global.GetAll<TeamInfo>().Skip(1))
        {
            fullList.RemoveAll((TeamConfig c) => c.Symbol == other.Symbol);
        }

        return fullList[0];
    }

    public TeamConfig FindTeamBySymbol(int symbol)
    {
        var fullList = new List<TeamConfig>(Amateur.Teams);
        fullList.AddRange(SemiPro.Teams);
        fullList.AddRange(Pro2.Teams);
        fullList.AddRange(Pro.Teams);
        fullList.AddRange(Worlds.Teams);

        return fullList.Find((c) => c.Symbol == symbol);
    }

    public string FindTeamNameBySymbol(int symbol)
    {
        var fullList = new List<TeamConfig>(Amateur.Teams);
        fullList.AddRange(SemiPro.Teams);
        fullList.AddRange(Pro2.Teams);
        fullList.AddRange(Pro.Teams);
        fullList.AddRange(Worlds.Teams);

        // A team symbol takes priority; otherwise each tier's spare symbol is checked in the same
        // tier order, and null is returned when neither matches.
        var team = fullList.Find((c) => c.Symbol == symbol);
        if (team != null)
            return team.Name;

        List<CompetitionConfig> configs = new List<CompetitionConfig>();
        configs.Add(Amateur);
        configs.Add(SemiPro);
        configs.Add(Pro2);
        configs.Add(Pro);
        configs.Add(Worlds);
        foreach (var n in configs)
        {
            if (n.SpareSymbol == symbol) return n.SpareName;
        }

        return null;
    }

    public Sprite GetButton(ButtonType type, bool outline)
    {
        var info = ButtonInfo.Find((b) => b.Type == type);
        // On a gamepad, the outline flag picks between Image and Outline; otherwise the Keyboard
        // sprite is returned and the flag is ignored.
        if (InputHandler.IsPad)
        {
            if (!outline)
                return info.Image;
            return info.Outline;
        }
        else
        {
            return info.Keyboard;
        }
    }

    public Sprite GetAxis(AxisType type, bool outline)
    {
        // Unlike GetButton, axis sprites do not depend on the input device.
        var info = AxisInfo.Find((b) => b.Type == type);
        if (!outline)
            return info.Image;
        return info.Outline;
    }
    public EntityViewInfo GetEntityViewInfo(string name) => ViewInfo.Find((v) => v.Name == name);
    /// <summary>
    /// Returns null both for an unknown name and for an entry whose prefab is unset.
    /// </summary>
    public GameObject GetEffect(string name) => EffectInfo.Find((v) => v.Name == name)?.EffectPrefab;

    /// <summary>
    /// Levels 1 to 5 map to Amateur, SemiPro, Pro2, Pro and Worlds; any other level returns null.
    /// </summary>
    public CompetitionConfig GetCompetitionConfigByLevel(int level)
    {
        if(level == 1)
        {
            return Amateur;
        }
        else if(level == 2)
        {
            return SemiPro;
        }
        else if(level == 3)
        {
            return Pro2;
        }
        else if(level == 4)
        {
            return Pro;
        }
        else if(level == 5)
        {
            return Worlds;
        }
        return null;
    }

}
