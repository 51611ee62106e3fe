using System;
using System.Collections.Generic;

/// <summary>
/// Everything a save holds: the entries by the type they were stored under, in ID order.
/// </summary>
[Serializable]
public class StoreData
{
    public Dictionary<string, List<Savable>> Entries = new Dictionary<string, List<Savable>>();
    public int PlayTimeSecond;
    public bool UseNewAI = true;
    public string AppVersion;
}
