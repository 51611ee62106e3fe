/*
 * Item option with an integer Training; GetDesc inserts it into the value slot of the
 * item.desc.training phrase.
 */
using System.Collections.Generic;

[System.Serializable]
public class ItemTrainingConfig : ItemOptionConfig
{
    public int Training;

    public override string GetDesc(I18nTable table)
    {
        var phrase = new I18nString("item.desc.training", table);
        return phrase.Build(new Dictionary<string,string>{ {"value", Training.ToString()} });
    }
}
