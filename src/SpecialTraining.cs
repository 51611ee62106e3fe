/*
 * Defines the packets and result record for special training and the logic that applies a training
 * to an athlete. A client sends SpecialTrainingStartPacket, and OnSpecialTrainingStart checks
 * ownership, gold, remaining activity, index and sub ranges and change candidates. It then calls
 * CreateResult and sends the SpecialTrainingResultPacket back to that player. SpecialProgress also
 * calls CreateResult directly outside a networked game. CreateResult charges the cost, uses one
 * activity, changes the athlete's exp and broadcasts the updated daily data and stats to clients.
 */
using Newtonsoft.Json;
using System;
using System.Linq;
using UnityEngine;

[Serializable]
public class SpecialTrainingStartPacket : TFMPacket
{
    public int Athlete;
    public int Index;
    public int Sub;
}

[Serializable]
public class SpecialTrainingResultPacket : TFMPacket
{
    public SpecialTrainingResult Result;
}

/// <summary>
/// Snapshot of a training outcome for display: Pre fields hold the state before training, After
/// fields the state after it, and Super fields the state after the optional bonus. For stat and exp
/// training PreStat equals AfterStat. For a change they name the old and new champion, and the Exp
/// fields keep their defaults.
/// </summary>
[Serializable]
public class SpecialTrainingResult
{
    public string PreStat;
    public float PreExp;
    public int PreValue;
    public string AfterStat;
    public float AfterExp;
    public int AfterValue;

    public bool SuperSuccess;
    public float SuperExp;
    public int SuperValue;
}

public class SpecialTrainingHandler
{
    /// <summary>
    /// Picks the champion to change into: any champion of today's patch other than preStat that the
    /// athlete has no exp in. sub 0 allows every category; otherwise only the category whose cast
    /// value equals sub qualifies.
    /// </summary>
    static string GetChanged(Athlete athlete, string preStat, int sub)
    {
        var candidates = Store.Global.Config.Game.GetChampionsByPatch(Store.Global.Get<TodayData>(0).Patch).Where(c => c.Name != preStat
                    && athlete.GetRawExps().All(has => has.Name != c.Name)).ToList();
        if (sub != 0)
        {
            candidates = candidates.Where(c => (int)c.Category == sub).ToList();
        }
        return candidates.RandomSelect(new UnityRandom()).Name;
    }

    /// <summary>
    /// Same filter as GetChanged, used by OnSpecialTrainingStart so that CreateResult is reached
    /// only when GetChanged has at least one candidate.
    /// </summary>
    static bool HasChangeCandidate(Athlete athlete, string preStat, int sub)
    {
        return Store.Global.Config.Game.GetChampionsByPatch(Store.Global.Get<TodayData>(0).Patch).Any(c => c.Name != preStat
                    && athlete.GetRawExps().All(has => has.Name != c.Name)
                    && (sub == 0 || (int)c.Category == sub));
    }

    /// <summary>
    /// Index 0 and 1 are attack and defence; for champion slots the sub picks exp training, a
    /// random change or a category change.
    /// </summary>
    static int GetCost(int index, int sub)
    {
        var config = Store.Global.Config.SpecialTraining;
        if (index == 0 || index == 1) return config.StatCost;
        if (sub == 0) return config.ExpCost;
        if (sub == 1) return config.ExpChangeRandomCost;
        return config.ExpChangeCategoryCost;
    }

    public static SpecialTrainingResult CreateResult(Athlete athlete, int index, int sub)
    {
        var config = Store.Global.Config;
        SpecialTrainingResult result = new SpecialTrainingResult();
        var td = Store.Global.Get<TodayData>(athlete.Team.ID);
        // Gold and one activity are charged before any exp changes.
        td.AddGold(-GetCost(index, sub));
        td.RemainActivity--;
        NetworkHandler.Instance.BroadcastToClient(new SyncDailyActionPacket()
        {
            ID = athlete.Team.ID,
            RemainActivity = td.RemainActivity,
            RemainSimulation = td.RemainSimulation,
            StreamingCount = td.StreamingCount
        });
        athlete.PlaySpecialTraining = true;
        if (sub == 0)
        {
            if (index == 0)
            {
                result.PreStat = result.AfterStat = "attack";
                result.PreExp = athlete.GetRawStat().Attack.StatExp;
                result.PreValue = athlete.Attack;
                athlete.AddAttackExp(config.Growth.GetTrainingExp(athlete.Age, athlete.Potential, config.SpecialTraining.Get));
                result.AfterExp = athlete.GetRawStat().Attack.StatExp;
                result.AfterValue = athlete.Attack;
            }
            else if (index == 1)
            {
                result.PreStat = result.AfterStat = "defence";
                result.PreExp = athlete.GetRawStat().Defence.StatExp;
                result.PreValue = athlete.Defence;
                athlete.AddDefenceExp(config.Growth.GetTrainingExp(athlete.Age, athlete.Potential, config.SpecialTraining.Get));
                result.AfterExp = athlete.GetRawStat().Defence.StatExp;
                result.AfterValue = athlete.Defence;
            }
            else
            {
                // Index 2 and up maps to the athlete's exp list at Index - 2.
                result.PreStat = result.AfterStat = athlete.GetExps()[index - 2].Name;
                result.PreExp = athlete.GetRawStat().GetRawExp(result.PreStat).Value.ChampExp;
                result.PreValue = athlete.GetExp(result.PreStat);
                athlete.AddChampionExp(result.PreStat, config.Growth.GetTrainingExp(athlete.Age, athlete.Potential, config.SpecialTraining.Get));
                result.AfterExp = athlete.GetRawStat().GetRawExp(result.PreStat).Value.ChampExp;
                result.AfterValue = athlete.GetExp(result.AfterStat);
            }
        }
        else
        {
            result.PreStat = athlete.GetExps()[index - 2].Name;
            result.PreValue = athlete.GetExp(result.PreStat);
            result.AfterStat = GetChanged(athlete, result.PreStat, sub - 1);
            var exp = athlete.GetRawExps().Find(e => e.Name == result.PreStat);
            int has = exp.Value.Champ;
            // Amount handed to ChangeChampionExp. Integer Random.Range excludes its upper bound,
            // so the value lies in has/4 to has/2 and is at least 1. Example: has 10 gives
            // Range(2, 6), so 2 to 5; has 1 gives 0, which is raised to 1.
            result.AfterValue = Mathf.Max(1, UnityEngine.Random.Range(has / 4, has / 2 + 1));
            athlete.ChangeChampionExp(result.PreStat, result.AfterStat, result.AfterValue);
            // Re-read from the athlete, so it reflects what ChangeChampionExp produced rather than
            // the rolled amount.
            result.AfterValue = athlete.GetExp(result.AfterStat);
        }

        // Rolled once per training, for every mode.
        result.SuperSuccess = UnityEngine.Random.Range(0f, 1f) <= config.SpecialTraining.SuperProb;
        if (result.SuperSuccess)
        {
            if (sub == 0)
            {
                if (index == 0)
                {
                    // The bonus adds a second training gain, scaled by SuperGet, on top of the
                    // first.
                    athlete.AddAttackExp(config.Growth.GetTrainingExp(athlete.Age, athlete.Potential, config.SpecialTraining.SuperGet));
                    result.SuperExp = athlete.GetRawStat().Attack.StatExp;
                    result.SuperValue = athlete.Attack;
                }
                else if (index == 1)
                {
                    athlete.AddDefenceExp(config.Growth.GetTrainingExp(athlete.Age, athlete.Potential, config.SpecialTraining.SuperGet));
                    result.SuperExp = athlete.GetRawStat().Defence.StatExp;
                    result.SuperValue = athlete.Defence;
                }
                else
                {
                    athlete.AddChampionExp(result.PreStat, config.Growth.GetTrainingExp(athlete.Age, athlete.Potential, config.SpecialTraining.SuperGet));
                    result.SuperExp = athlete.GetRawStat().GetRawExp(result.PreStat).Value.ChampExp;
                    result.SuperValue = athlete.GetExp(result.AfterStat);
                }
            }
            else
            {
                // For a change, the bonus passes 3 to AddExp for the new champion.
                athlete.AddExp(result.AfterStat, 3);
                result.SuperValue = athlete.GetExp(result.AfterStat);
            }
        }
        // Clients receive the full raw stat so that their copy of the athlete matches.
        NetworkHandler.Instance.BroadcastToClient(new SyncAthleteStatPacket()
        {
            ID = athlete.ID,
            Stat = athlete.GetRawStat()
        });
        return result;
    }

    [SubscribePacket]
    public static void OnSpecialTrainingStart(SpecialTrainingStartPacket packet)
    {
        var athlete = Store.Global.Get<Athlete>(packet.Athlete);
        // Rejects missing athletes and athletes of another team; a null athlete makes the
        // comparison true. Every failed check returns without a reply.
        if (athlete?.Team?.ID != packet.PlayerIndex) return;
        var td = Store.Global.Get<TodayData>(athlete.Team.ID);
        if (td.Gold < GetCost(packet.Index, packet.Sub)) return;
        if (td.RemainActivity == 0) return;
        // These range checks come before HasChangeCandidate, which indexes GetExps() at Index - 2.
        // Rejecting an Index below 2 with a nonzero Sub keeps that index from going negative.
        if (packet.Index < 0 || packet.Index >= athlete.GetExps().Count() + 2) return;
        if (packet.Sub < 0 || packet.Sub > 6) return;
        if (packet.Index < 2 && packet.Sub != 0) return;
        if (packet.Sub != 0 && !HasChangeCandidate(athlete, athlete.GetExps()[packet.Index - 2].Name, packet.Sub - 1)) return;
        var result = CreateResult(athlete, packet.Index, packet.Sub);
        // The reply goes only to the requesting player; everyone else gets the sync broadcasts
        // sent by CreateResult.
        NetworkHandler.Instance.SendToPlayer(packet.PlayerIndex, new SpecialTrainingResultPacket()
        {
            Result = result
        });
    }
}
