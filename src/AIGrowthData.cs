using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Keeps AI athletes in step with the player: each season end the caps follow the player's team
/// level (plus the difficulty's limit), and AI athletes above their cap are brought back to it.
/// </summary>
[Serializable]
public class AIGrowthData : Savable
{
    public int StatLimit;
    public int ExpLimit;

    static GameDifficulty Difficulty => Store.Global.Get<GamePlusData>(0)?.Difficulty ?? GameDifficulty.Normal;

    public void AdjustLimit()
    {
        var today = Store.Global.Get<TodayData>(0);
        var add = Store.Global.Config.Difficulty.GetLimit(Difficulty);
        // StatLevel is attack plus defence, so one stat is half of it.
        StatLimit = Mathf.Max(StatLimit, today.StatLevel / 2 + add);
        ExpLimit = Mathf.Max(ExpLimit, today.ExpLevel + add);
    }

    public void AdjustAthlete(int teamStatLevel, Athlete athlete)
    {
        if (StatLimit == 0)
            return;
        var relative = Store.Global.Config.Difficulty.GetRelative(Difficulty, teamStatLevel);
        var attack = StatLimit + relative + athlete.LimitAdjust.Attack;
        if (athlete.Attack > attack)
            athlete.AddAttack(attack - athlete.Attack);
        var defence = StatLimit + relative + athlete.LimitAdjust.Defence;
        if (athlete.Defence > defence)
            athlete.AddDefence(defence - athlete.Defence);
        var exps = athlete.GetRawExps();
        for (int i = 0; i < exps.Count && i < athlete.LimitAdjust.Exps.Length; i++)
        {
            var limit = ExpLimit + relative + athlete.LimitAdjust.Exps[i];
            if (exps[i].Value.Champ > limit)
                athlete.AddExp(exps[i].Name, limit - exps[i].Value.Champ);
        }
    }

    /// <summary>
    /// A newcomer moves halfway toward the average of the roster it joins.
    /// </summary>
    public void Adjust(Athlete newcomer, List<Athlete> roster)
    {
        if (roster.Count == 0)
            return;
        newcomer.AddAttack(Mathf.RoundToInt((float)(roster.Average(a => a.Attack) - newcomer.Attack) / 2));
        newcomer.AddDefence(Mathf.RoundToInt((float)(roster.Average(a => a.Defence) - newcomer.Defence) / 2));
    }
}
