/*
 * Builds the input that ChampModel consumes for one athlete playing one champion type. It holds a
 * one-row list of ten stats copied from the collected data, the strategy, and each property code
 * mapped to its position in Plist.
 */
using System.Collections.Generic;

namespace Banpick.ML
{
    public class ChampionInfo
    {
        public Strategy Strategy;
        public int Athlete;
        public int Type;
        public List<List<float>> Params;
        public List<int> Props;

        /// <summary>
        /// Property codes known to the model; a code's position in this list is the column it
        /// selects in Props.Weight.
        /// </summary>
        readonly List<int> Plist = new() { 2, 3, 6, 12, 13, 14, 15, 17, 19, 20, 21, 23, 24, 26, 29, 30, 31, 33 };

        public ChampionInfo(int athlete, ChampionCollectData data, Strategy strategy)
        {
            Athlete = athlete;
            Type = data.ID;
            Params = new() {
                new() {
                    data.Attack,
                    data.Defence,
                    data.Hp,
                    data.AttackTime,
                    data.SkillTime,
                    data.MoveSpeed,
                    data.DefIgnore,
                    data.Vamp,
                    data.Heal,
                    data.Tank
                } };
            Strategy = strategy;
            Props = new();
            // FindIndex yields -1 for a code that is not in Plist.
            foreach (var p in data.Properties)
                Props.Add(Plist.FindIndex(pi => pi == p));
        }
    }

}
