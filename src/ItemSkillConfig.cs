/*
 * Item option with an integer Value, which GetDesc inserts as the value slot of the
 * item.desc.skill phrase.
 */
using System.Collections.Generic;

[System.Serializable]
public class ItemSkillConfig : ItemOptionConfig
{
    public override string EditorName => "스킬 속도";

    public int Value;

    public override string GetDesc(I18nTable table)
    {
        var phrase = new I18nString("item.desc.skill", table);
        return phrase.Build(new Dictionary<string,string>{ {"value", Value.ToString()} });
    }
}
