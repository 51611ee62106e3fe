/*
 * Item option with an integer Value; GetDesc inserts that number as the value slot of the
 * item.desc.vamp phrase.
 */
using System.Collections.Generic;

[System.Serializable]
public class ItemVampConfig : ItemOptionConfig
{
    public override string EditorName => "흡혈";

    public int Value;

    public override string GetDesc(I18nTable table)
    {
        var phrase = new I18nString("item.desc.vamp", table);
        return phrase.Build(new Dictionary<string,string>{ {"value", Value.ToString()} });
    }
}
