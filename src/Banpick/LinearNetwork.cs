/*
 * Learns a linear draft score from pairwise champion weights held in two tables keyed by champion
 * name, one for how a champion rates its teammates and one for how it rates opponents. The scoring
 * methods sum those entries over ordered ally pairs and every cross-team matchup, using each
 * pick's athlete attack and defence. Adjust moves the entries toward an observed result. Every
 * lookup, including read-only scoring, first creates a missing ChampSet, so the tables grow with
 * each new champion name seen.
 */
using System;
using System.Collections.Generic;

namespace Banpick
{
    [Serializable]
    public class LinearNetwork : INetwork
    {
        /// <summary>
        /// Keyed by the champion doing the rating; its ChampSet scores that champion's teammates
        /// and also carries its ally tier.
        /// </summary>
        readonly Dictionary<string, ChampSet> Allies = new Dictionary<string, ChampSet>();
        /// <summary>
        /// Same key scheme for opponents; GetEnemyScore, both AdjustEnemy overloads and the enemy
        /// tier read from here.
        /// </summary>
        readonly Dictionary<string, ChampSet> Enemies = new Dictionary<string, ChampSet>();

        public override void CheckSoftReset() { }

        /// <summary>
        /// Each side is scored on its own ally pairs plus its matchups against the other side, so
        /// the result is positive when my side's total exceeds the enemy's. Both sums use the same
        /// tables with the roles swapped.
        /// </summary>
        public override float GetWeightDiff(List<PickInfo> my, List<PickInfo> enemy)
        {
            float blueSum = GetWeightSum(my, enemy);
            float redSum = GetWeightSum(enemy, my);

            return blueSum - redSum;
        }

        /// <summary>
        /// With one pick there are no pairs, so the champion's combined ally and enemy baseline
        /// from GetAllScore stands in; an empty list returns 0.
        /// </summary>
        public override float GetWeightSum(List<PickInfo> picked)
        {
            float res = 0f;
            if (picked.Count == 1)
            {
                return GetAllScore(picked[0]);
            }

            // Ordered pairs are summed, so each pair counts twice, once from each champion's own
            // table: three picks give six terms.
            foreach (PickInfo ally in picked)
            {
                foreach (PickInfo target in picked)
                {
                    if (ally != target)
                    {
                        res += GetAllyScore(ally, target);
                    }
                }
            }
            return res;
        }

        /// <summary>
        /// The lone-pick shortcut applies only while no enemy is known; once an enemy exists, a
        /// single pick is scored by its matchups alone. Example: two picks against two enemies add
        /// four enemy terms and two ally terms.
        /// </summary>
        public override float GetWeightSum(List<PickInfo> picked, List<PickInfo> enemyPicked)
        {
            float res = 0f;
            if (picked.Count == 1 && enemyPicked.Count == 0)
            {
                return GetAllScore(picked[0]);
            }
            foreach (PickInfo ally in picked)
            {
                foreach (PickInfo enemy in enemyPicked)
                {
                    res += GetEnemyScore(ally, enemy);
                }
                foreach (PickInfo target in picked)
                {
                    if (ally != target)
                    {
                        res += GetAllyScore(ally, target);
                    }
                }
            }
            return res;
        }

        /// <summary>
        /// Sums GetAllScore from both tables for the champion, using its athlete's stats, and
        /// creates empty entries first so the indexers cannot miss.
        /// </summary>
        float GetAllScore(PickInfo pick)
        {
            if (!Allies.ContainsKey(pick.Champ.Name))
            {
                Allies.Add(pick.Champ.Name, new ChampSet());
            }
            if (!Enemies.ContainsKey(pick.Champ.Name))
            {
                Enemies.Add(pick.Champ.Name, new ChampSet());
            }
            int selfAtk = pick.Athlete.Attack;
            int selfDef = pick.Athlete.Defence;
            return Allies[pick.Champ.Name].GetAllScore(selfAtk, selfDef) + Enemies[pick.Champ.Name].GetAllScore(selfAtk, selfDef);
        }

        /// <summary>
        /// The rating side's table and athlete stats are used; the enemy supplies only the champion
        /// name being looked up.
        /// </summary>
        float GetEnemyScore(PickInfo ally, PickInfo enemy)
        {
            // 적대챔피언 선호도 계산
            if (!Enemies.ContainsKey(ally.Champ.Name))
            {
                Enemies.Add(ally.Champ.Name, new ChampSet());
            }
            return Enemies[ally.Champ.Name].Score(enemy.Champ.Name, ally.Athlete.Attack, ally.Athlete.Defence);
        }

        /// <summary>
        /// Same pattern as GetEnemyScore, but against a teammate and read from Allies.
        /// </summary>
        float GetAllyScore(PickInfo ally, PickInfo target)
        {
            if (!Allies.ContainsKey(ally.Champ.Name))
            {
                Allies.Add(ally.Champ.Name, new ChampSet());
            }
            return Allies[ally.Champ.Name].Score(target.Champ.Name, ally.Athlete.Attack, ally.Athlete.Defence);
        }

        /// <summary>
        /// The overloads taking only a delta move a champion's entry as a whole and serve the tier
        /// step in Adjust. The overloads taking a target name move one pairwise weight and receive
        /// the non-tier part of the force as total.
        /// </summary>
        void AdjustAlly(string allyName, float delta)
        {
            if (!Allies.ContainsKey(allyName))
            {
                Allies.Add(allyName, new ChampSet());
            }
            Allies[allyName].Adjust(delta);
        }

        void AdjustAlly(string allyName, string targetName, int atk, int def, float total, float delta)
        {
            if (!Allies.ContainsKey(allyName))
            {
                Allies.Add(allyName, new ChampSet());
            }
            Allies[allyName].Adjust(targetName, atk, def, total, delta);
        }

        void AdjustEnemy(string allyName, string enemyName, int atk, int def, float total, float delta)
        {
            if (!Enemies.ContainsKey(allyName))
            {
                Enemies.Add(allyName, new ChampSet());
            }
            Enemies[allyName].Adjust(enemyName, atk, def, total, delta);
        }

        void AdjustEnemy(string enemyName, float delta)
        {
            if (!Enemies.ContainsKey(enemyName))
            {
                Enemies.Add(enemyName, new ChampSet());
            }
            Enemies[enemyName].Adjust(delta);
        }

        float GetAllyTier(PickInfo ally)
        {
            if (!Allies.ContainsKey(ally.Champ.Name))
            {
                Allies.Add(ally.Champ.Name, new ChampSet());
            }
            return Allies[ally.Champ.Name].Tier;
        }

        float GetEnemyTier(PickInfo enemy)
        {
            if (!Enemies.ContainsKey(enemy.Champ.Name))
            {
                Enemies.Add(enemy.Champ.Name, new ChampSet());
            }
            return Enemies[enemy.Champ.Name].Tier;
        }

        /// <summary>
        /// Reads tiers from Allies for the first list and from Enemies for the second; Adjust calls
        /// it once per side with the lists swapped.
        /// </summary>
        float GetTierSum(List<PickInfo> myPick, List<PickInfo> enemyPick)
        {
            float res = 0f;
            foreach (PickInfo pi in myPick)
            {
                res += GetAllyTier(pi);
            }
            foreach (PickInfo pi in enemyPick)
            {
                res += GetEnemyTier(pi);
            }
            return res;
        }

        /// <summary>
        /// Both forces and both tier sums are computed before anything changes, so every delta
        /// comes from the pre-update tables.
        /// </summary>
        public override void Adjust(List<PickInfo> bluePick, List<PickInfo> redPick, int blueS, int redS)
        {
            // 각 팀의 포스와 결과값 차이
            float blueForce = GetWeightSum(bluePick, redPick);
            float redForce = GetWeightSum(redPick, bluePick);
            // Residual between the observed score and the predicted force; a positive value means
            // the side did better than predicted.
            float blueDiff = blueS - blueForce;
            float redDiff = redS - redForce;


            // 가중치 티어의 합, 이걸로 보정해서 다이어그램 피팅을 도움
            float blueTier = GetTierSum(bluePick, redPick);
            float redTier = GetTierSum(redPick, bluePick);


            // The residual is split in proportion to the share of the force that the tier sum
            // accounts for. Example: blueS 10, blueForce 8 and blueTier 2 give blueDiff 2,
            // blueDeltaTier 0.5 and blueDeltaEtc 1.5.
            float blueDeltaTier = blueDiff * (blueTier / blueForce);
            float redDeltaTier = redDiff * (redTier / redForce);
            float blueDeltaEtc = blueDiff - blueDeltaTier;
            float redDeltaEtc = redDiff - redDeltaTier;


            // 티어 조정
            foreach (PickInfo bPi in bluePick)
            {
                // Each tier entry gets the delta of the tier sum it belongs to. Blue Allies tiers
                // and red Enemies tiers make up blueTier, so both receive blueDeltaTier, and the
                // reverse holds for red.
                AdjustAlly(bPi.Champ.Name, blueDeltaTier);
                AdjustEnemy(bPi.Champ.Name, redDeltaTier);
            }
            foreach (PickInfo rPi in redPick)
            {
                AdjustAlly(rPi.Champ.Name, redDeltaTier);
                AdjustEnemy(rPi.Champ.Name, blueDeltaTier);
            }

            // 가중치 조정
            foreach (PickInfo src in bluePick)
            {
                // The rest of the residual goes to pairwise weights, rated with the source pick's
                // athlete stats; ally pairs skip a pick paired with itself, as in GetWeightSum.
                int atk = src.Athlete.Attack;
                int def = src.Athlete.Defence;
                foreach (PickInfo target in redPick)
                {
                    AdjustEnemy(src.Champ.Name, target.Champ.Name, atk, def, blueForce - blueTier, blueDeltaEtc);
                }
                foreach (PickInfo target in bluePick)
                {
                    if (src != target)
                    {
                        AdjustAlly(src.Champ.Name, target.Champ.Name, atk, def, blueForce - blueTier, blueDeltaEtc);
                    }
                }
            }
            // Red repeats the blue pass using its own force, tier sum and residual.
            foreach (PickInfo src in redPick)
            {
                int atk = src.Athlete.Attack;
                int def = src.Athlete.Defence;
                foreach (PickInfo target in bluePick)
                {
                    AdjustEnemy(src.Champ.Name, target.Champ.Name, atk, def, redForce - redTier, redDeltaEtc);
                }
                foreach (PickInfo target in redPick)
                {
                    if (src != target)
                    {
                        AdjustAlly(src.Champ.Name, target.Champ.Name, atk, def, redForce - redTier, redDeltaEtc);
                    }
                }
            }
        }

        public override void SoftReset()
        {

        }
        /// <summary>
        /// A champion's overall tier is its ally tier plus its enemy tier; both entries are created
        /// if the name is new.
        /// </summary>
        public override float GetTierValue(string champ)
        {
            if (!Allies.ContainsKey(champ))
            {
                Allies.Add(champ, new ChampSet());
            }
            if (!Enemies.ContainsKey(champ))
            {
                Enemies.Add(champ, new ChampSet());
            }
            return Allies[champ].Tier + Enemies[champ].Tier;
        }
    }
}
