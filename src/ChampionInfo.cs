/*
 * Serialized champion data: base stats, action lists, category, and a ChampionAttribute block of
 * position, icon and patch flags. String keys are derived from the entity Name. The overridable
 * Create factories build the runtime Champion, either with or without a starting position;
 * subclasses such as OgreInfo replace them to return their own Champion type.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using UnityEngine;

[System.Serializable]
public class ChampionAttribute
{
    public ChampionAttackType Attack;
    public MatchPosition MainPosition;
    public MatchPosition SubPosition;
    public Sprite SkillIcon;
    public Sprite UltIcon;
    public bool IsPassiveUlt;
    public int Level;
    public bool Shuffled;
    public bool NewPatched;
    public bool PatchAttack;
    public bool PatchMagic;
    public bool PatchHp;
    public bool PatchDefence;
    public bool PatchSkillCool;
    public bool PatchAttackSpeed;
}

[CreateAssetMenu(fileName = "Champion", menuName = "Config/Champion")]
public class ChampionInfo : EntityInfo
{
    public int Attack;
    public int Magic;
    public int Defence;
    public int MaxHp;
    public List<ActionBase> Actions;
    public List<ActionBase> PassiveActions;
    public List<ActionEffect> Passive;
    public ChampionCategory Category;
    public ChampionAttribute Attribute;

    /// <summary>
    /// Each key appends Name after ToEnLower to a fixed prefix, and the two skill keys add a
    /// .normal or .ult suffix.
    /// </summary>
    public string NameKey => "champion." + Name.ToEnLower();
    public string DescKey => "champion.desc.detail." + Name.ToEnLower();
    public string SkillDescKey => $"champion.desc.skill.{Name.ToEnLower()}.normal";
    public string UltDescKey => $"champion.desc.skill.{Name.ToEnLower()}.ult";

    public virtual Champion Create(Game game, TeamType team, PatchData patch, LinkType link = LinkType.None)
    {
        return new Champion(game, this, team, patch, link);
    }

    public virtual Champion Create(Game game, TeamType team, Vector2Int pos, PatchData patch, LinkType link = LinkType.None)
    {
        return new Champion(game, this, team, pos, patch, link);
    }

    public Action GetAction(string name)
    {
        // Shortcut for looking up an Action by name.
        return this.GetAction<Action>(name);
    }

    public T GetAction<T>(string name) where T : ActionBase
    {
        // Actions is searched before PassiveActions, so a same-named entry in Actions hides a
        // passive one; entries that are not a T are skipped.
        var action = Actions.Find(a => a is T t && t.Name == name) as T;
        if (action != null)
        {
            return action;
        }

        // Returns null when neither list has a match.
        return PassiveActions.Find(a => a is T t && t.Name == name) as T;
    }
}
