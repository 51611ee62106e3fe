using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Keeps AI athletes near their team's design: an athlete may grow past its team's configured
/// ranges by Limit (raised every season end) plus the difficulty's additions and its own
/// LimitAdjust, and is brought back to that cap when above it.
/// </summary>
[Serializable]
public class AIGrowthData : Savable
{
    /// <summary>
    /// Points an AI athlete may gain on its team's ranges per season played.
    /// </summary>
    public const int LimitStep = 2;

    public int Limit;

    static GameDifficulty Difficulty => Store.Global.Get<GamePlusData>(0)?.Difficulty ?? GameDifficulty.Normal;

    public void AdjustLimit()
    {
        Limit += LimitStep;
    }

    public void AdjustAthlete(int teamStatLevel, Athlete athlete)
    {
        var team = Store.Global.Config.FindTeam(athlete.Team.NameKey);
        var setting = Store.Global.Config.Difficulty;
        var add = Limit + setting.GetLimit(Difficulty) + setting.GetRelative(Difficulty, teamStatLevel);
        var attack = team.AttackRange.Max + add + athlete.LimitAdjust.Attack;
        if (athlete.Attack > attack)
            athlete.AddAttack(attack - athlete.Attack);
        var defence = team.DefenceRange.Max + add + athlete.LimitAdjust.Defence;
        if (athlete.Defence > defence)
            athlete.AddDefence(defence - athlete.Defence);
        var exps = athlete.GetRawExps();
        for (int i = 0; i < exps.Count && i < athlete.LimitAdjust.Exps.Length; i++)
        {
            var limit = team.ChampionRange.Max + add + athlete.LimitAdjust.Exps[i];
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
