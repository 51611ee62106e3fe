/*
 * Drafts bans and picks for two teams by scoring champion lineups through an INetwork. It tracks
 * each side's athletes and picks, the bans, and the pool still available. Ban and Pick both take a
 * champion out of Remains. A lineup is scored by trying every ordering of the team's athletes
 * against its picked champions and keeping the best one. Ban advice samples among the strongest
 * threats, while pick advice runs an alpha-beta search over the pool using a fixed eight-pick turn
 * order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ZeroFormatter;
using UnityEngine;

namespace Banpick
{
    public class NetworkBanPick : IBanPick
    {
        private readonly List<ChampionInfo> Champions;
        private readonly List<Athlete> Blue = new List<Athlete>();
        private readonly List<Athlete> Red = new List<Athlete>();
        private readonly List<ChampionInfo> BluePick = new List<ChampionInfo>();
        private readonly List<ChampionInfo> RedPick = new List<ChampionInfo>();
        private readonly List<ChampionInfo> Banned = new List<ChampionInfo>();
        private readonly List<ChampionInfo> Remains;
        private readonly INetwork Network;
        private readonly RandomWrapper Rnd;
        /// <summary>
        /// The search stops only once depth drops below zero, so a depth of 0 still tries one pick.
        /// </summary>
        private readonly int Depth;
        private Dictionary<string, float> Weight;

        public NetworkBanPick(INetwork network, GameConfig config, int patch, RandomWrapper rnd, int depth = 0)
        {
            Network = network;
            Champions = config.GetChampionsByPatch(patch);
            Remains = new List<ChampionInfo>(Champions);
            Depth = depth;
            Rnd = rnd;
        }

        public void ApplyRandomWeight(RangeInfo range)
        {
            Weight = new Dictionary<string, float>();
            foreach (var c in Champions)
            {
                // Each champion gets a random value from range, scaled by 0.01.
                Weight[c.Name] = range.RandomFloat(Rnd) * 0.01f;
            }
        }

        public void Add(Athlete athlete, TeamType team)
        {
            if (team == TeamType.Blue)
            {
                Blue.Add(athlete);
            }
            else
            {
                Red.Add(athlete);
            }
        }

        public void Ban(ChampionInfo champ)
        {
            Banned.Add(champ);
            Remains.Remove(champ);
        }

        public void GlobalBan(ChampionInfo champ)
        {
            Ban(champ);
        }

        public List<PickInfo> GetBest(TeamType team, bool rev = false)
        {
            return GetBest(team, team == TeamType.Blue ? BluePick : RedPick);
        }

        private List<PickInfo> GetBest(TeamType team, List<ChampionInfo> picked)
        {
            // Among all athlete-to-champion assignments, returns the one the network gives the
            // highest weight sum.
            return GetCombinations(team, picked).MaxBy((List<PickInfo> c) => Network.GetWeightSum(c));
        }

        public void Pick(ChampionInfo champ, TeamType team, Athlete athlete)
        {
            if (team == TeamType.Blue)
            {
                BluePick.Add(champ);
            }
            else
            {
                RedPick.Add(champ);
            }

            Remains.Remove(champ);
        }

        class BanWeight
        {
            public float Weight;
            public ChampionInfo Info;
        }
        public ChampionInfo RecommendBan(TeamType team, bool isMine, bool rev)
        {
            if (team == TeamType.Blue)
            {
                // Blue rates a ban as the champion's value to the enemy minus its value to Blue;
                // for example 12 for Red and 5 for Blue gives 7.
                var z = Remains.Select(c => new BanWeight { Weight = GetWeightSum(team.Enemy(), c) - GetWeightSum(team, c), Info = c }).ToList();
                // Sorted highest first, so x holds the top four candidates, or fewer if the pool
                // is smaller.
                z.Sort((l, r) => r.Weight.CompareTo(l.Weight));
                var x = z.Take(4).ToList();

                var sum = x.Aggregate(0.0f, (acc, r) => acc + r.Weight);
                // If the top four sum to zero or less there is no positive mass to sample, so the
                // top-rated champion is returned directly.
                if (sum <= 0.0f)
                {
                    return x[0].Info;
                }
                // Every candidate, not only the top four, is divided by the top-four sum.
                foreach (var i in z)
                {
                    i.Weight /= sum;
                }

                // Roulette draw over the sorted list; for example, shares 0.75 and 0.25 with rnd
                // 0.8 skip the first, leave 0.05, and return the second.
                var rnd = Rnd.Range(0.0f, 1.0f);
                foreach (var i in z)
                {
                    if (i.Weight >= rnd)
                    {
                        return i.Info;
                    }
                    rnd -= i.Weight;
                }

                // Reached only if rnd stays above every share; falls back to the last of the top
                // four.
                return x[x.Count - 1].Info;
            }
            else
            {
                // Red rates a ban only by the champion's value to Blue, then samples the same way.
                var z = Remains.Select(c => new BanWeight { Weight = GetWeightSum(team.Enemy(), c), Info = c }).ToList();
                z.Sort((l, r) => r.Weight.CompareTo(l.Weight));
                var x = z.Take(4).ToList();

                var sum = x.Aggregate(0.0f, (acc, r) => acc + r.Weight);
                if (sum <= 0.0f)
                {
                    return x[0].Info;
                }
                foreach (var i in z)
                {
                    i.Weight /= sum;
                }

                var rnd = Rnd.Range(0.0f, 1.0f);
                foreach (var i in z)
                {
                    if (i.Weight >= rnd)
                    {
                        return i.Info;
                    }
                    rnd -= i.Weight;
                }

                return x[x.Count - 1].Info;
            }
        }

        public ChampionInfo RecommendPick(TeamType team, bool isMine, bool rev)
        {
            return RecommendPick(team, Depth);
        }

        public ChampionInfo RecommendPick(TeamType team, int depth = 0)
        {
            // Works on copies because GetValue adds and removes entries on these lists during the
            // search.
            var myPick = new List<ChampionInfo>(team == TeamType.Blue ? BluePick : RedPick);
            var enemyPick = new List<ChampionInfo>(team == TeamType.Red ? BluePick : RedPick);
            var rems = new List<ChampionInfo>(Remains);
            // Starts as the maximizing side with an open window; Item2 is the champion chosen at
            // the root, or null if none was expanded.
            return GetValue(team, myPick, enemyPick, rems, depth, float.NegativeInfinity, float.PositiveInfinity, true).Item2;
        }

        private TeamType GetTurn(TeamType team, int picked)
        {
            // After eight picks the turn stays with team, so a further step remains on the
            // maximizing side.
            if (picked == 8)
            {
                return team;
            }

            // Turn order indexed by picks made so far: Blue, Red, Red, Blue, Blue, Red, Red, Blue.
            var sq = new TeamType[] { TeamType.Blue, TeamType.Red, TeamType.Red, TeamType.Blue, TeamType.Blue, TeamType.Red, TeamType.Red, TeamType.Blue };
            return sq[picked];
        }

        private (float, ChampionInfo) GetValue(TeamType team, List<ChampionInfo> myPick, List<ChampionInfo> enemyPick, List<ChampionInfo> remains, int depth, float alpha, float beta, bool isMax)
        {
            // Leaf when depth is used up or myPick has Blue.Count entries and enemyPick has
            // Red.Count; no champion is returned here.
            if (depth < 0 || (myPick.Count == Blue.Count && enemyPick.Count == Red.Count))
            {
                return (GetWeightDiff(team, myPick, enemyPick), null);
            }

            var val = isMax ? float.NegativeInfinity : float.PositiveInfinity;
            ChampionInfo found = null;
            // Each candidate is added to the side moving at this level, searched, then removed so
            // the shared lists return to their prior state.
            foreach (var rem in remains)
            {
                if (isMax)
                {
                    myPick.Add(rem);
                }
                else
                {
                    enemyPick.Add(rem);
                }
                // The child pool drops only this candidate, leaving the parent's list as it was.
                var newRems = new List<ChampionInfo>(remains);
                newRems.Remove(rem);
                float x;
                // The total after this move indexes the turn table; the child maximizes only if
                // the next pick is team's.
                if (GetTurn(team, myPick.Count + enemyPick.Count) != team)
                {
                    (x, _) = GetValue(team, myPick, enemyPick, newRems, depth - 1, alpha, beta, false);
                }
                else
                {
                    (x, _) = GetValue(team, myPick, enemyPick, newRems, depth - 1, alpha, beta, true);
                }

                // Max level keeps the highest child value and its champion, raises alpha, and
                // stops scanning once beta is at or below alpha.
                if (isMax)
                {
                    if (x > val)
                    {
                        val = x;
                        found = rem;
                    }
                    alpha = Mathf.Max(alpha, x);
                    if (beta <= alpha)
                    {
                        // Undoes the tentative pick before breaking, because the removal at the
                        // end of the loop body is skipped.
                        if (isMax)
                        {
                            myPick.RemoveAt(myPick.Count - 1);
                        }
                        else
                        {
                            enemyPick.RemoveAt(enemyPick.Count - 1);
                        }

                        break;
                    }
                }
                else
                {
                    // Min level mirrors this, keeping the lowest value and lowering beta.
                    if (x < val)
                    {
                        val = x;
                        found = rem;
                    }
                    beta = Mathf.Min(beta, x);
                    if (beta <= alpha)
                    {
                        if (isMax)
                        {
                            myPick.RemoveAt(myPick.Count - 1);
                        }
                        else
                        {
                            enemyPick.RemoveAt(enemyPick.Count - 1);
                        }

                        break;
                    }
                }

                if (isMax)
                {
                    myPick.RemoveAt(myPick.Count - 1);
                }
                else
                {
                    enemyPick.RemoveAt(enemyPick.Count - 1);
                }
            }

            // val keeps its starting infinity when remains is empty.
            return (val, found);
        }

        private float GetWeightDiff(TeamType team, List<ChampionInfo> myPick, List<ChampionInfo> enemyPick)
        {
            // Takes the best of team's arrangements, each compared through Network.GetWeightDiff
            // with the enemy's single best arrangement.
            var m = new List<ChampionInfo>(myPick);
            var e = new List<ChampionInfo>(enemyPick);
            var combos = GetCombinations(team, m);
            var enemy = GetBest(team.Enemy(), e);
            return combos.Max(c => Network.GetWeightDiff(c, enemy));
        }

        public float GetWeightSum(TeamType team, ChampionInfo champ)
        {
            // Scores a hypothetical pick: champ joins a copy of team's picks, and each arrangement
            // is scored against the enemy's current best one, keeping the highest.
            var my = new List<ChampionInfo>(team == TeamType.Blue ? BluePick : RedPick);
            var e = new List<ChampionInfo>(team == TeamType.Blue ? RedPick : BluePick);
            my.Add(champ);

            var combos = GetCombinations(team, my);
            var enemy = GetBest(team.Enemy());
            return combos.Max(c => Network.GetWeightSum(c, enemy));
        }

        private List<List<PickInfo>> GetCombinations(TeamType team, List<ChampionInfo> picked)
        {
            // Pairs the i-th athlete of each ordered selection with the i-th picked champion; 3
            // athletes and 2 picks give 6 lineups, and no picks give one empty lineup.
            var athletes = team == TeamType.Blue ? Blue : Red;
            var result = new List<List<Athlete>>();
            var picks = new List<Athlete>();
            var used = new List<bool>();
            // One used flag per athlete, all starting false.
            while (used.Count < athletes.Count)
            {
                used.Add(false);
            }
            Permutate(athletes, used, picks, picked.Count, result);

            var r = new List<List<PickInfo>>();
            foreach (var rr in result)
            {
                var arr = new List<PickInfo>();
                for (int i = 0; i < rr.Count; i++)
                {
                    arr.Add(new PickInfo(rr[i], picked[i].Name));
                }
                r.Add(arr);
            }
            return r;
        }

        private void Permutate(List<Athlete> athletes, List<bool> used, List<Athlete> picked, int count, List<List<Athlete>> result)
        {
            // Stores a copy, since picked keeps changing as the recursion backtracks.
            if (picked.Count == count)
            {
                result.Add(new List<Athlete>(picked));
                return;
            }

            for (var i = 0; i < athletes.Count; i++)
            {
                if (!used[i])
                {
                    // Mark, recurse, then unmark and drop the athlete so later branches can use it
                    // again.
                    used[i] = true;
                    picked.Add(athletes[i]);
                    Permutate(athletes, used, picked, count, result);
                    used[i] = false;
                    picked.RemoveAt(picked.Count - 1);
                }
            }
        }

        public ChampionInfo RandomPick()
        {
            // Draws with a default UnityRandom, not with the Rnd passed to the constructor.
            return Remains.RandomSelect(default(UnityRandom));
        }

        public void SetStrategy(Strategy blue, Strategy red) { }
    }
}
