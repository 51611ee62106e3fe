/*
 * Item option with an integer Streaming; GetDesc inserts it as the value slot of the
 * item.desc.streaming phrase.
 */
using System.Collections.Generic;

[System.Serializable]
public class ItemStreamingConfig : ItemOptionConfig
{
    public int Streaming;

    public override string GetDesc(I18nTable table)
    {
        var phrase = new I18nString("item.desc.streaming", table);
        return phrase.Build(new Dictionary<string,string>{ {"value", Streaming.ToString()} });
    }
}
