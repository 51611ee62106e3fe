/*
 * Learns champion ratings from finished matches in an Elo-like way and uses them to score lineups.
 * Each champion index from 0 to 99 has a base tier plus attack and defence weights. Each ordered
 * pair of champions has ally and enemy offsets, each with a stat weight. Fit compares the actual
 * score gap with the gap predicted from current ratings and nudges every involved value by that
 * error. Predict and GetWeightSum read the same tables to rate a lineup, alone or against an
 * opponent.
 */
using Banpick;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Banpick
{

    public class OldNetwork : IModel, INewNetwork
    {
        /// <summary>
        /// Static, so Fit calls on different instances are serialized with one another.
        /// </summary>
        private static object AdjustLock = new object();
        /// <summary>
        /// Step sizes: KPair for ally and enemy offsets, KWeight for tiers, KStatWeight for all
        /// stat weights.
        /// </summary>
        const float KPair = 20f;
        const float KWeight = 20f;
        const float KStatWeight = 1f;

        int AdjustCount = 0;

        public float Mid => 0;
        /// <summary>
        /// Each table covers champion indices 0 to 99; any ChampIndex must fall in that range.
        /// </summary>
        public float[] Tiers = new float[100];

        public float[,] Pairs = new float[100, 100];
        public float[,] Enemies = new float[100, 100];

        public float[] AttackWeights = new float[100];
        public float[] DefenceWeights = new float[100];

        public float[,] PairWeights = new float[100, 100];
        public float[,] EnemyWeights = new float[100, 100];
        public OldNetwork()
        {
            // Starting values: attack, defence, pair and enemy weights are 10, tiers are 1500, and
            // pair and enemy offsets are 0.
            for (int i = 0; i < AttackWeights.Length; i++)
            {
                AttackWeights[i] = 10;
            }

            for (int i = 0; i < DefenceWeights.Length; i++)
            {
                DefenceWeights[i] = 10;
            }

            for (int i = 0; i < Tiers.Length; i++)
            {
                Tiers[i] = 1500;
            }

            for (int i = 0; i < Pairs.GetLength(0); i++)
            {
                for (int j = 0; j < Pairs.GetLength(1); j++)
                {
                    Pairs[i, j] = 0;
                }
            }

            for (int i = 0; i < Pairs.GetLength(0); i++)
            {
                for (int j = 0; j < Pairs.GetLength(1); j++)
                {
                    Enemies[i, j] = 0;
                }
            }

            for (int i = 0; i < PairWeights.GetLength(0); i++)
            {
                for (int j = 0; j < PairWeights.GetLength(1); j++)
                {
                    PairWeights[i, j] = 10;
                }
            }

            for (int i = 0; i < PairWeights.GetLength(0); i++)
            {
                for (int j = 0; j < PairWeights.GetLength(1); j++)
                {
                    PairWeights[i, j] = 10;
                }
            }

            for (int i = 0; i < EnemyWeights.GetLength(0); i++)
            {
                for (int j = 0; j < EnemyWeights.GetLength(1); j++)
                {
                    EnemyWeights[i, j] = 10;
                }
            }
        }
        public void Fit(List<PickInfo> bluePick, List<PickInfo> redPick, Strategy blueStrategy, Strategy redStrategy, float weight)
        {
        }

        public void Fit(List<PickInfo> bluePick, List<PickInfo> redPick, int blueScore, int redScore, Strategy blueStrategy, Strategy redStrategy)
        {
            lock (AdjustLock)
            {
                AdjustCount++;
                // Both sides are rated before any table changes, and these sums also scale every
                // step below.
                var blueExceptPair = GetWeightSum(bluePick, redPick);
                var redExceptPair = GetWeightSum(redPick, bluePick);
                var expectedWinRate = ExpectedWinRate(blueExceptPair, redExceptPair);
                // The error is the actual score gap minus the predicted one; for example blue 1,
                // red 0 and a prediction of 0.2 give w = 0.8, and Red is adjusted with -0.8.
                var w = (blueScore - redScore) - expectedWinRate;

                foreach (var c in bluePick)
                {
                    AdjustTier(c, w, blueExceptPair);
                }

                foreach (var c in redPick)
                {
                    AdjustTier(c, -w, redExceptPair);
                }

                // Ally pairs are updated in both orders, since [a,b] and [b,a] are separate cells.
                foreach (var c1 in bluePick)
                {
                    foreach (var c2 in bluePick)
                    {
                        if (c1 != c2)
                        {
                            AdjustPair(c1, c2, w, blueExceptPair);
                        }
                    }
                }

                foreach (var c1 in redPick)
                {
                    foreach (var c2 in redPick)
                    {
                        if (c1 != c2)
                        {
                            AdjustPair(c1, c2, -w, redExceptPair);
                        }
                    }
                }

                // Each cross-team pair updates both directions: Blue's cell against the Red
                // champion, and Red's against the Blue one.
                foreach (var c1 in bluePick)
                {
                    foreach (var c2 in redPick)
                    {
                        AdjustEnemy(c1, c2, w, blueExceptPair);
                        AdjustEnemy(c2, c1, -w, redExceptPair);
                    }
                }
            }
        }

        private void AdjustTier(PickInfo c, float w, float sum)
        {
            // Attack and defence inputs, each plus the champion's Cache.Exps entry, as in
            // GetNearestTier.
            var newW = c.Cache.Attack + c.Cache.Exps[c.ChampIndex];
            var newD = c.Cache.Defence + c.Cache.Exps[c.ChampIndex];

            // The step scales with the tier's share of the team rating, floored at 0.01; tier
            // 1500, sum 3000 and w 0.8 move the tier by 20*0.8*0.5 = 8.
            var t = Mathf.Max(0.01f, Tiers[c.ChampIndex] / sum);

            Tiers[c.ChampIndex] += KWeight * w * t;
            // Stat weights scale the same way, using weight times input over the team rating.
            var attackSum = Mathf.Max(0.01f, AttackWeights[c.ChampIndex] * newW / sum);
            var defenceSum = Mathf.Max(0.01f, DefenceWeights[c.ChampIndex] * newD / sum);

            AttackWeights[c.ChampIndex] += KStatWeight * w * attackSum;
            DefenceWeights[c.ChampIndex] += KStatWeight * w * defenceSum;
        }

        private void AdjustPair(PickInfo c1, PickInfo c2, float w, float sum)
        {
            // Same share-based step as for tiers, applied to the ordered pair cell and its stat
            // weight.
            var tPair = Mathf.Max(0.01f, Pairs[c1.ChampIndex, c2.ChampIndex] / sum);
            var tPairWeight = Mathf.Max(0.01f, PairWeights[c1.ChampIndex, c2.ChampIndex] * c1.Cache.GetStatSum(c1.ChampIndex) / sum);
            Pairs[c1.ChampIndex, c2.ChampIndex] += w * KPair * tPair;
            PairWeights[c1.ChampIndex, c2.ChampIndex] += KStatWeight * w * tPairWeight;
        }

        private void AdjustEnemy(PickInfo c1, PickInfo c2, float w, float sum)
        {
            var tPair = Mathf.Max(0.01f, Enemies[c1.ChampIndex, c2.ChampIndex] / sum);
            // The floor here is 0, so a zero or negative product leaves the weight unchanged.
            var tPairWeight = Mathf.Max(0.00f, EnemyWeights[c1.ChampIndex, c2.ChampIndex] * c1.Cache.GetStatSum(c1.ChampIndex) / sum);
            Enemies[c1.ChampIndex, c2.ChampIndex] += w * KPair * tPair;
            EnemyWeights[c1.ChampIndex, c2.ChampIndex] += KStatWeight * w * tPairWeight;
        }

        public float ExpectedWinRate(float eloA, float eloB)
        {
            // Linear in the rating gap: 1600 against 1500 predicts 0.2, and the value has no
            // bound.
            return (eloA - eloB) / 500f;
        }

        public float Predict(List<PickInfo> my, List<PickInfo> enemy, Strategy blueStrategy, Strategy redStrategy)
        {
            var a = GetWeightSum(my, enemy);
            var b = GetWeightSum(enemy, my);
            // Positive when my lineup, rated against enemy, scores above enemy's rating against
            // mine.
            return a - b;
        }

        public float GetNearestTier(PickInfo pick)
        {
            var champIndex = pick.ChampIndex;
            var total = Tiers[champIndex];
            var g = pick.Cache.Attack + pick.Cache.Exps[champIndex];
            var d = pick.Cache.Defence + pick.Cache.Exps[champIndex];
            // Tier plus the inputs times their learned weights; with weights 10 and inputs 2 and
            // 3, this gives 1500 + 20 + 30 = 1550.
            return total + g * AttackWeights[champIndex] + d * DefenceWeights[champIndex];
        }

        public float GetWeightSum(List<PickInfo> picked)
        {
            float total = 0;
            foreach (var c in picked)
            {
                var elo = GetNearestTier(c);
                var w = c.Cache.GetStatSum(c.ChampIndex);
                float second = 0;
                foreach (var other in picked)
                {
                    if (c != other)
                    {
                        second += Pairs[c.ChampIndex, other.ChampIndex] + PairWeights[c.ChampIndex, other.ChampIndex] * w;
                    }
                }
                // Ally terms are averaged over the other picks, so a lone champion divides by 1;
                // the lineup value is the mean over picks, and 0 for an empty list.
                elo += second / Mathf.Max(1, picked.Count - 1);
                total += elo;
            }
            return total / Mathf.Max(picked.Count, 1);
        }

        public float GetWeightSum(List<PickInfo> picked, List<PickInfo> enemyPicked)
        {
            float total = 0;
            foreach (var c in picked)
            {
                var elo = GetNearestTier(c);
                var w = c.Cache.GetStatSum(c.ChampIndex);
                float second = 0;
                float enemyElo = 0;
                foreach (var other in picked)
                {
                    if (c != other)
                    {
                        // Here pair and enemy stat weights count as at least 1.
                        second += Pairs[c.ChampIndex, other.ChampIndex] + Mathf.Max(1, PairWeights[c.ChampIndex, other.ChampIndex]) * w;
                    }
                }
                foreach (var other in enemyPicked)
                {
                    enemyElo += Enemies[c.ChampIndex, other.ChampIndex] + Mathf.Max(1, EnemyWeights[c.ChampIndex, other.ChampIndex]) * w;
                }
                elo += second / Mathf.Max(1, picked.Count - 1);
                // Enemy terms are averaged over all enemy picks, and an empty enemy list adds
                // nothing.
                elo += enemyElo / Mathf.Max(1, enemyPicked.Count);
                total += elo;
            }
            return total / Mathf.Max(picked.Count, 1);
        }

        public float GetTierValue(string champ)
        {
            // Resolves the name through the global game config, then reads the tier.
            var idx = Store.Global.Config.Game.GetChampionIndex(champ);
            return GetTierValue(idx);
        }

        public float GetTierValue(int idx)
        {
            return Tiers[idx];
        }
    }
}
