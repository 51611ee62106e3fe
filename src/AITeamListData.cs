using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The player's own names and logos for AI teams, by team symbol; saved as a .tfmtd file.
/// </summary>
[Serializable]
public class AITeamListData
{
    [Serializable]
    public class Entry
    {
        public string Name;
        public CustomLogoData Logo;
    }

    public string Name;
    public Dictionary<int, Entry> Teams = new Dictionary<int, Entry>();

    public Entry GetData(int symbol) => Teams.TryGetValue(symbol, out var entry) ? entry : null;

    public string GetName(int symbol) => GetData(symbol)?.Name;

    public Sprite GetSymbol(int symbol) => GetData(symbol)?.Logo.Logo;

    public void Add(int symbol, string name, CustomLogoData logo)
    {
        Teams[symbol] = new Entry { Name = name, Logo = logo };
    }
}
