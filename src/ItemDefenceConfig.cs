/*
 * Item option with an integer Defence; GetDesc puts that number into the value slot of the
 * item.desc.defence phrase.
 */
using System.Collections.Generic;

[System.Serializable]
public class ItemDefenceConfig : ItemOptionConfig
{
    public override string EditorName => "방어력";

    public int Defence;

    public override string GetDesc(I18nTable table)
    {
        var phrase = new I18nString("item.desc.defence", table);
        return phrase.Build(new Dictionary<string,string>{ {"value", Defence.ToString()} });
    }
}
