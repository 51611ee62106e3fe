/*
 * Sponsor data: per-key logos and item lists, difficulty-tiered condition ranges, and lookups that
 * fetch a logo or draw random keys.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

[System.Serializable]
public class SponserItem
{
    public int Type;
    public int ID;
}

[System.Serializable]
public class SponserConfigData
{
    public string Key;
    public Sprite Logo;
    public List<SponserItem> Items;
}

[System.Serializable]
public class SponserConditionConfigData
{
    public string Key;
    public RangeInfo Hard;
    public RangeInfo Normal;
    public RangeInfo Easy;

    /// <summary>
    /// Level 2 reads Hard and level 1 reads Normal; any other level, including 0 or negative, falls
    /// back to Easy.
    /// </summary>
    public float GetFloat(int level)
    {
        if (level == 2)
            return Hard.RandomFloat();
        if (level == 1)
            return Normal.RandomFloat();
        return Easy.RandomFloat();
    }

    public int GetInt(int level)
    {
        if (level == 2)
            return Hard.RandomInt();
        if (level == 1)
            return Normal.RandomInt();
        return Easy.RandomInt();
    }
}

[CreateAssetMenu(fileName = "SponserConfig", menuName = "Config/SponserConfig")]
public class SponserConfig : ScriptableObject
{
    
    public List<SponserConfigData> Data;

    public List<SponserConditionConfigData> RewardData;

    public Sprite GetLogo(string key)
    {
        // Returns null when no entry has the key.
        return Data.Find(s => s.Key == key)?.Logo;
    }

    public string GetRandomKey()
    {
        return Data.RandomSelect(default(UnityRandom)).Key;
    }

    public List<string> GetRandomKeys(int count)
    {
        // The HashSet drops repeated draws, so the loop runs until count distinct keys exist;
        // count must not exceed the number of distinct keys in Data.
        var set = new HashSet<string>();
        while (set.Count < count)
            set.Add(GetRandomKey());
        return set.ToList();
    }
}
