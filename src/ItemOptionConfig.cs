/*
 * Base type and subclasses for item options, which ItemOption stores as JSON. Each subclass
 * carries its value fields, an editor label, and a localised description built from an I18n key
 * with named placeholders. The extension methods total the values of one option type across a
 * list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Newtonsoft.Json;

[Serializable]
public class ItemOptionConfig
{
    /// <summary>
    /// Excluded from JSON so that only the option's value fields are serialised.
    /// </summary>
    [JsonIgnore]
    public virtual string EditorName => "옵션";

    [JsonIgnore]
    public string Desc => GetDesc(I18n.Info.Table);
    public virtual string GetDesc(I18nTable table) => "";

}

public static class ItemOptionConfigExt{
    /// <summary>
    /// Each buff sums the matching field over options of one subtype and ignores all others, so an
    /// empty list or no match gives 0.
    /// </summary>
    public static int GetAttackBuff(this List<ItemOptionConfig> options) =>
        options.OfType<ItemAttackConfig>().Aggregate(0, (acc, r) => acc + r.Attack);

    public static int GetDefenceBuff(this List<ItemOptionConfig> options) =>
        options.OfType<ItemDefenceConfig>().Aggregate(0, (acc, r) => acc + r.Defence);

    public static int GetAttackSpeedBuff(this List<ItemOptionConfig> options) =>
        options.OfType<ItemAttackSpeedConfig>().Aggregate(0, (acc, r) => acc + r.AttackSpeed);

    public static int GetSkillSpeedBuff(this List<ItemOptionConfig> options) =>
        options.OfType<ItemSkillConfig>().Aggregate(0, (acc, r) => acc + r.Value);

    public static int GetChampBuff(this List<ItemOptionConfig> options, string name) =>
        options.OfType<ItemChampionConfig>().Where(c => c.Name == name).Aggregate(0, (acc, r) => acc + r.Value);

    /// <summary>
    /// Matches the category exactly, so an option set to Total counts only when Total itself is
    /// asked for.
    /// </summary>
    public static int GetChampBuff(this List<ItemOptionConfig> options, ChampionCategory category) =>
        options.OfType<ItemChampionCategoryConfig>().Where(c => c.Category == category ).Aggregate(0, (acc, r) => acc + r.Value);

    public static int GetVampBuff(this List<ItemOptionConfig> options) =>
        options.OfType<ItemVampConfig>().Aggregate(0, (acc, r) => acc + r.Value);
}
[Serializable]
public class ItemAttackConfig : ItemOptionConfig
{
    public int Attack;

    public override string EditorName => "공격력";
    public override string GetDesc(I18nTable table)
    {
        var key = new I18nString("item.desc.attack", table);
        return key.Build(new Dictionary<string, string>() { { "value", Attack.ToString() } });
    }
}

[Serializable]
public class ItemAttackSpeedConfig : ItemOptionConfig
{
    public int AttackSpeed;

    public override string EditorName => "공격 속도";
    public override string GetDesc(I18nTable table)
    {
        var key = new I18nString("item.desc.attack_speed", table);
        return key.Build(new Dictionary<string, string>() { { "value", AttackSpeed.ToString() } });
    }
}

[Serializable]
public class ItemChampionCategoryConfig : ItemOptionConfig
{
    public ChampionCategory Category;
    public int Value;

    public override string EditorName => "챔피언 카테고리 숙련도";
    public override string GetDesc(I18nTable table)
    {
        // Total uses a key with only the value placeholder, while any other category also fills
        // the category placeholder with its key from ToKey.
        if (Category == ChampionCategory.Total)
        {
            var key_a = new I18nString("item.desc.champion_all", table);
            return key_a.Build(new Dictionary<string, string>() { { "value", Value.ToString() } });
        }
        else
        {
            var key = new I18nString("item.desc.champion", table);
            return key.Build(new Dictionary<string, string>()
            {
                { "category", Category.ToKey() },
                { "value", Value.ToString() },
            });
        }
    }
}

[Serializable]
public class ItemChampionConfig : ItemOptionConfig
{
    public string Name;
    public int Value;

    public override string EditorName => "개별 챔피언 숙련도";
    public override string GetDesc(I18nTable table)
    {
        // The name placeholder receives "champion." followed by Name.ToEnLower(), which is a key
        // rather than the raw Name.
        var key = new I18nString("item.desc.champion_one", table);
        return key.Build(new Dictionary<string, string>()
        {
            { "value", Value.ToString() },
            { "name", ("champion." + Name.ToEnLower()) },
        });
    }
}
