/*
 * Tunes streaming. It rolls success chances and option values by difficulty, and computes a reward
 * range from the league level, the day's stream count and the athlete's fans. It also serves
 * random nicknames read lazily from a text asset.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

[System.Serializable]
public class StreamingOptionValues
{
    public RangeInfo Easy;
    public RangeInfo Normal;
    public RangeInfo Hard;
}

[CreateAssetMenu(fileName = "StreamingConfig", menuName = "DataConfig/StreamingConfig")]
public class StreamingConfig : ScriptableObject
{
    public List<int> DefaultReward;
    public List<RangeInfo> DonationReward;
    public float FanCoef;    
    public float StatCoef;
    public float EntertainerDonationCoef;        
    public float EntertainerFanIncCoef;        
    public List<StreamingOptionValues> Options;
    public RangeInfo EasyProb;
    public RangeInfo NormalProb;
    public RangeInfo HardProb;
    public TextAsset NickStrings;
    public List<Color> NickColors;    

    /// <summary>
    /// Cache filled once by BuildNick and kept out of serialization.
    /// </summary>
    [System.NonSerialized]
    private string[] Nicks;

    public string RandomNick
    {
        get
        {
            BuildNick();
            return Nicks.RandomSelect(default(UnityRandom));
        }
    }

    public int GetProb(IRandomInterface rand, Athlete info, int type, int difficult)
    {
        if (type == 0)
            return 100;

        // Stat bonus example: Attack 40, Defence 60 and StatCoef 0.1 give 10; the sum is not
        // clamped, so it can exceed 100.
        var statBonus = Mathf.RoundToInt((info.Attack + info.Defence) * StatCoef);

        if (difficult == 0)
            return EasyProb.RandomInt(rand) + statBonus;
        else if (difficult == 1)
            return NormalProb.RandomInt(rand) + statBonus;
        else if (difficult == 2)
            return HardProb.RandomInt(rand) + statBonus;
        // Any difficulty outside 0 to 2 gives 0.
        return 0;
    }

    public int GetValue(IRandomInterface rand, int type, int difficult)
    {
        if (difficult == 0)
            return Options[type].Easy.RandomInt(rand);
        else if (difficult == 1)
            return Options[type].Normal.RandomInt(rand);
        else if (difficult == 2)
            return Options[type].Hard.RandomInt(rand);
        return 0;
    }

    public RangeInfo GetReward(int index, Athlete info, int prob)
    {        
        // The league level of the team's current competition indexes DefaultReward.
        var patch = Store.Global.Get<TeamInfo>(index).Participating.Info.Level;
        // The multiplier halves with each stream of the day and stops at 0.25, so counts 1, 2, 3
        // and 4 give 1, 0.5, 0.25 and 0.25.
        var streamingMul = Mathf.Max(0.25f, Mathf.Pow(0.5f, Store.Global.Get<TodayData>(index).StreamingCount - 1));
        var fanBonus = Mathf.RoundToInt(Mathf.Sqrt(info.Fan) * FanCoef);

        var reward = Mathf.RoundToInt(streamingMul * (DefaultReward[patch] + fanBonus));
        var range = new RangeInfo();

        if (prob == 100)
        {
            range.Min = range.Max = reward;
            return range;
        }

        // A lower chance raises and widens the range: reward 100 at prob 50 becomes 200, giving
        // Min 190 and Max 230.
        reward = reward * 100 / prob ;
        range.Min = reward * (90 + prob / 10) / 100;
        range.Max = reward * (120 - prob / 10) / 100;
        return range;
    }

    private void BuildNick()
    {
        if (Nicks != null)
            return;

        // Blank lines are dropped, and later calls reuse the array.
        Nicks = NickStrings.text.Split('\n').Where(s => s != "").ToArray();
    }
}
