/*
 * Predicts a win probability for one side's picks against the other's by summing pairwise neural
 * scores. SetRawData hands in weight bytes for team sizes 2 to 4, and InitModel parses them lazily
 * into a static list indexed by champion type. Init must run before any prediction so that Infos
 * holds one ChampionInfo per athlete and champion index. Apply adds one side's synergies,
 * subtracts the other side's, and adds the counter scores across sides. It then scales the sum by
 * Div for the team size and applies a sigmoid, with pair results memoized per athlete and
 * champion.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using static Banpick.ML.Matrix;

namespace Banpick.ML
{
    public class PredictionModel : INewNetwork, IModel
    {
        public int CacheHit;
        public int Total;

        /// <summary>
        /// Indexed by team size; slot 0 of each inner list is null so champion type numbers index
        /// the parsed DataModels directly.
        /// </summary>
        public static List<DataModel>[] Model = new List<DataModel>[5];
        private static byte[][] RawData = new byte[5][];
        /// <summary>
        /// Divisor applied to the summed score before the sigmoid, indexed by team size.
        /// </summary>
        private static readonly float[] Div = new[] { 0f, 0f, 6, 15, 28 };
        private bool IsInit = false;
        public float Mid => 1;
        
        public Dictionary<int, List<ChampionInfo>> Infos = new();
        /// <summary>
        /// Uses the model of c1's type and its Synergy entry for c0's type. Callers order the pair
        /// so c0.Type is not above c1.Type, giving one cache key per unordered pair.
        /// </summary>
        private float GetMeSynergy(int cnt, ChampionInfo c0, ChampionInfo c1)
        {
            var key = (c0.Athlete, c0.Type, c1.Athlete, c1.Type);
            if (!MeSynergyCache.ContainsKey(key))
                MeSynergyCache.Add(key, Model[cnt][c1.Type].Synergy[c0.Type].Apply(c0, c1));
            return MeSynergyCache[key];
        }
        /// <summary>
        /// Uses the model of meC's type and its Counter entry for otherC's type, but passes otherC
        /// as the first champion to Apply.
        /// </summary>
        private float GetCounter(int cnt, ChampionInfo meC, ChampionInfo otherC)
        {
            var key = (meC.Athlete, meC.Type, otherC.Athlete, otherC.Type);
            if (!CounterCache.ContainsKey(key))
                CounterCache.Add(key, Model[cnt][meC.Type].Counter[otherC.Type].Apply(otherC, meC));
            return CounterCache[key];
        }

        public void InitModel(int cnt)
        {
            // Model is static, so each team size is parsed once for all instances, and its raw
            // bytes are released afterwards.
            if (Model[cnt] != null)
                return;
            Model[cnt] = new();
            Model[cnt].Add(null);
            using MemoryStream memStream = new(RawData[cnt]);
            var s = new ParseState(new(memStream));
            // The leading float is the number of DataModels that follow the null slot.
            float n = s.Next();
            for (int i = 0; i < n; i++)
                Model[cnt].Add(DataModel.Parse(s));
            RawData[cnt] = null;
        }
        public static void SetRawData(byte[] model2, byte[] model3, byte[] model4)
        {
            // ToArray copies each array, so later changes to the caller's buffers do not reach the
            // stored bytes.
            RawData[2] = model2.ToArray();
            RawData[3] = model3.ToArray();
            RawData[4] = model4.ToArray();
        }

        public void Init(List<Athlete> myTeam, List<Athlete> otherTeam,
            Strategy myStrategy, Strategy otherStrategy,
            TeamType myType, TeamType otherType)
        {
            var cnt = myTeam.Count;
            InitModel(cnt);
            // Infos is filled only on the first call per instance, so later calls with other teams
            // keep the first teams' data.
            if (IsInit)
                return;
            IsInit = true;
            foreach (var a in myTeam)
            {
                List<Athlete> another = myTeam.Where(ai => ai != a).ToList();
                List<ChampionInfo> infos = new();
                for (int i = 0; i < Model[cnt].Count; i++)
                {
                    // Builds one entry per champion index from the athlete, team type and
                    // teammates, so Infos[id][champ] is that athlete on that champion.
                    ChampionCollectData data = new(i, a, myType, another);
                    infos.Add(new(a.ID, data, myStrategy));
                }
                Infos.Add(a.ID, infos);
            }
            foreach (var a in otherTeam)
            {
                List<Athlete> another = otherTeam.Where(ai => ai != a).ToList();
                List<ChampionInfo> infos = new();
                for (int i = 0; i < Model[cnt].Count; i++)
                {
                    ChampionCollectData data = new(i, a, otherType, another);
                    infos.Add(new(a.ID, data, otherStrategy));
                }
                Infos.Add(a.ID, infos);
            }
        }

        /// <summary>
        /// Keyed by athlete and type of both champions in the ordered pair; entries last for the
        /// life of the instance.
        /// </summary>
        public Dictionary<(int, int, int, int), float> MeSynergyCache = new();
        public Dictionary<(int, int, int, int), float> CounterCache = new();
        /// <summary>
        /// Sums synergy over every unordered pair of players, using champ[i] for player[i]; three
        /// players give three pairs.
        /// </summary>
        public float GetMeSynergySum(List<AthleteCache> player, List<int> champ)
        {
            List<ChampionInfo> info = new();
            for (int i = 0; i < player.Count; i++)
                info.Add(Infos[player[i].ID][champ[i]]);
            float s = 0;
            for (int i = 0; i < player.Count; i++)
            {
                for (int j = 0; j < i; j++)
                {
                    var c0 = info[j];
                    var c1 = info[i];
                    if (c0.Type > c1.Type)
                    {
                        c0 = info[i];
                        c1 = info[j];
                    }
                    s += GetMeSynergy(player.Count, c0, c1);
                }
            }
            return s;
        }

        /// <summary>
        /// Each mine-versus-enemy pair is scored by the model of the higher type. The sign flips
        /// with which side holds it: mine 5 against enemy 3 subtracts model 5's counter score
        /// against 3, while mine 3 against enemy 5 adds it. Both loops use my.Count, so ene needs
        /// at least that many entries.
        /// </summary>
        public float GetCounterSum(List<AthleteCache> my, List<int> myC, List<AthleteCache> ene, List<int> eneC)
        {
            List<ChampionInfo> myInfo = new();
            List<ChampionInfo> eneInfo = new();
            for (int i = 0; i < my.Count; i++)
                myInfo.Add(Infos[my[i].ID][myC[i]]);
            for (int i = 0; i < my.Count; i++)
                eneInfo.Add(Infos[ene[i].ID][eneC[i]]);
            float s = 0;
            foreach(var mc in myInfo)
                foreach(var ec in eneInfo)
            {
                if (mc.Type > ec.Type)
                    s -= GetCounter(my.Count, mc, ec);
                else
                    s += GetCounter(my.Count, ec, mc);
            }
            return s;
        }

        public float Apply(List<ChampionInfo> me, List<ChampionInfo> other)
        {
            float s = 0;
            for (int i = 0; i < me.Count; i++)
            {
                for (int j = 0; j < i; j++)
                {
                    var c0 = me[j];
                    var c1 = me[i];
                    if (c0.Type > c1.Type)
                    {
                        c0 = me[i];
                        c1 = me[j];
                    }
                    s += GetMeSynergy(me.Count, c0, c1);
                }
            }
            // The opposing side's synergies are counted with me.Count and subtracted, so both
            // lists are expected to be the same length.
            for (int i = 0; i < me.Count; i++)
            {
                for (int j = 0; j < i; j++)
                {
                    var c0 = other[j];
                    var c1 = other[i];
                    if (c0.Type > c1.Type)
                    {
                        c0 = other[i];
                        c1 = other[j];
                    }
                    s -= GetMeSynergy(me.Count, c0, c1);
                }
            }
            foreach (var mc in me)
                foreach (var ec in other)
                {
                    if (mc.Type > ec.Type)
                        s -= GetCounter(me.Count, mc, ec);
                    else
                        s += GetCounter(me.Count, ec, mc);
                }

            // For three a side, a raw sum of 6 becomes Sigmoid(1), about 0.73.
            return Sigmoid(s / Div[me.Count]);
        }

        public static float Sigmoid(float x) => 1f / (1f + Mathf.Exp(-x));

        /// <summary>
        /// The strategy arguments are not read here; the strategies given to Init are already built
        /// into Infos.
        /// </summary>
        public float Predict(List<PickInfo> blue, List<PickInfo> red,
            Strategy blueStrategy, Strategy redStrategy)
        {
            var b = blue.Select(p => Infos[p.Cache.ID][p.ChampIndex]).ToList();
            var r = red.Select(p => Infos[p.Cache.ID][p.ChampIndex]).ToList();
            return Apply(b, r);
        }

        public void Fit(List<PickInfo> blue, List<PickInfo> red,
            int blueScore, int redScore,
            Strategy blueStrategy, Strategy redStrategy)
        {

        }

        public void Fit(List<PickInfo> blue, List<PickInfo> red,
            Strategy blueStrategy, Strategy redStrategy, float weight)
        {

        }

    }
}
