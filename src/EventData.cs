using System;
using System.Collections.Generic;

/// <summary>
/// Running totals by key (wins, achievements, history), one per team.
/// </summary>
[Serializable]
public class EventData : Savable
{
    public Dictionary<string, int> Values = new Dictionary<string, int>();

    public int GetInt(string key) => Values.TryGetValue(key, out var value) ? value : 0;

    public void Set(string key, int value)
    {
        Values[key] = value;
    }

    public void Add(string key, int value)
    {
        Values[key] = GetInt(key) + value;
    }
}
