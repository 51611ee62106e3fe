/*
 * Stores learned draft weights for champion indexes below 50: an own-side score per champion
 * (Tiers), an enemy-side score (EnemyTiers) and an own-versus-enemy pair matrix (Antis). Init or
 * Load must fill the lists before other calls. Adjust compares a game's score difference with the
 * prediction from GetWeightSum and spreads the error over the tiers and pairs of the champions
 * that played. SoftReset halves every weight toward zero.
 */
using System.Collections.Generic;
using ZeroFormatter;
using UnityEngine;

namespace Banpick
{
    [ZeroFormattable]
    [System.Serializable]
    public class Network : INewNetwork
    {
        public float Mid => 0;
        /// <summary>
        /// Length of each list and of each Antis row after Init, so champion indexes must stay
        /// below it.
        /// </summary>
        private const int Count = 50;
        private const float KTierWeight = 0.3f;
        private const float KPairWeight = 0.7f;
        
        [Index(0)] public virtual List<float> Tiers { get; set; } = new List<float>();

        [Index(1)] public virtual List<float> EnemyTiers { get; set; } = new List<float>();

        [Index(2)] public virtual List<List<float>> Antis { get; set; } = new List<List<float>>();

        /// <summary>
        /// Copies each list, so later adjustments to either instance leave the other unchanged.
        /// </summary>
        public void Load(Network network)
        {
            Tiers = new List<float>(network.Tiers);
            EnemyTiers = new List<float>(network.EnemyTiers);
            Antis.Clear();
            for (var i = 0; i < network.Antis.Count; i++)
                Antis.Add(new List<float>(network.Antis[i]));
        }
        
        public void SoftReset()
        {
            for (var i = 0; i < Count; i++)
                Tiers[i] = Soft(Tiers[i], 0);
            for (var i = 0; i < Count; i++)
                EnemyTiers[i] = Soft(EnemyTiers[i], 0);
            for (var i = 0; i < Count; i++)
            for (var j = 0; j < Count; j++)
                Antis[i][j] = Soft(Antis[i][j], 0);
        }

        /// <summary>
        /// Both branches return the midpoint of from and to; with to 0, -4 becomes -2 and 4 becomes
        /// 2.
        /// </summary>
        private float Soft(float from, float to)
        {
            if (from < to)
            {
                return to - (to - from) * 0.5f;
            }

            return to + (from - to) * 0.5f;
        }

        public void Init()
        {
            Tiers.Clear();
            for (var i = 0; i < Count; i++)
                Tiers.Add(0.0f);
            EnemyTiers.Clear();
            for (var i = 0; i < Count; i++)
                EnemyTiers.Add(0.0f);
            Antis.Clear();
            for (var i = 0; i < Count; i++)
            {
                Antis.Add(new List<float>());
                for (var j = 0; j < Count; j++)
                    Antis[i].Add(0.0f);
            }
        }
        
        private List<PickInfo> GetPick(Game game, TeamType team)
        {
            var picked = new List<PickInfo>();
            foreach (var c in game.FindChampions(c => c.Team == team))
            {
                picked.Add(new PickInfo((AthleteCache)c.Athlete, c.InfoIndex));
            }

            return picked;
        }

        public void Adjust(Game game, TeamType my)
        {
            var bluePicked = GetPick(game, TeamType.Blue);
            var redPicked = GetPick(game, TeamType.Red);

            if (my == TeamType.Blue)
                Adjust(bluePicked, redPicked, game.BlueScore, game.RedScore);
            else
                Adjust(redPicked, bluePicked, game.RedScore, game.BlueScore);
        }

        /**
         * 예상 승패 = sigmoid(자신의 모든 챔티어 + 상대 모든 챔피언 안티피드백 + 우리편 승/패 + 상대편 승/패)
         * 따라서 실제 승패값과 예상 승패값의 차이는 선수들의 부족함 때문이다.
         */
        public void Adjust(List<PickInfo> myPick, List<PickInfo> enemyPick, int myScore, int enemyScore)
        {
            var weight = GetWeightSum(myPick, enemyPick);
            
            // A 1-0 win predicted at a weight of 0.4 leaves an error of 0.6.
            var err = myScore - enemyScore - weight;
            var tierSum = GetTierSum(myPick, enemyPick);

            // 개인 가중치 조정
            var w = (err * KTierWeight - tierSum) * KTierWeight * 0.5f;
            foreach (var info in myPick)
                AdjustTier(Tiers, info, w / myPick.Count);
            foreach (var info in enemyPick)
                AdjustTier(EnemyTiers, info, -w / enemyPick.Count);

            // 현재 페어 가중치 조정
            var pairSum = GetPairSum(myPick, enemyPick);
            var w2 = (err * KPairWeight - pairSum) * KTierWeight;
            // Each own-enemy pair gets w2 divided by twice the pair count, so for 5 against 5 that
            // is w2 / 50.
            var count = myPick.Count * enemyPick.Count * 2;
            foreach (var c1 in myPick)
                foreach (var c2 in enemyPick)
                    AdjustAnti(c1, c2, w2 / count);
        }

        private void AdjustAnti(PickInfo c1, PickInfo c2, float w)
        {
            Antis[c1.ChampIndex][c2.ChampIndex] += w;
        }

        private void AdjustTier(List<float> tiers, PickInfo c, float w)
        {
            // The scale is 0.5 + 0.5 × max(1, 100 − stat sum) / 100. A stat sum of 80 gives 0.6, 0
            // gives 1.0 and 99 or more gives 0.505, so champions with lower stat sums move more.
            tiers[c.ChampIndex] += w * (0.5f + 0.5f * Mathf.Max(1f, 100f - c.Cache.GetStatSum(c.ChampIndex)) / 100f);
        }
        
        public float GetPairSum(List<PickInfo> picked, List<PickInfo> enemyPicked)
        {
            var ret = 0f;
            foreach (var c in picked)
            foreach (var e in enemyPicked)
                ret += Antis[c.ChampIndex][e.ChampIndex];
            return ret;
        }

        public float GetTierSum(List<PickInfo> picked, List<PickInfo> enemyPicked)
        {
            // Own Tiers add and the enemy's EnemyTiers subtract, so a positive sum favours the own
            // side.
            var ret = 0f;
            foreach (var c in picked)
                ret += Tiers[c.ChampIndex];
            foreach (var e in enemyPicked)
                ret -= EnemyTiers[e.ChampIndex];
            return ret;
        }

        // 가중치 계산
        public float GetWeightSum(List<PickInfo> picked, List<PickInfo> enemyPicked)
        {
            return GetTierSum(picked, enemyPicked) + GetPairSum(picked, enemyPicked);
        }

        public float GetTierValue(int idx)
        {
            return Tiers[idx];
        }
    }
}
