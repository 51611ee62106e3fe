using System;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// The athlete name pool of a career ("`N" names index it), copied from the I18n "names" array
/// so that renames stay with the save.
/// </summary>
[Serializable]
public class NameData : Savable
{
    public List<string> Names;

    public NameData()
    {
        Names = I18n.Info.Names.Select(n => (string)n).ToList();
    }
}
