/*
 * Loads three float tables, Chaining, Distance and Timing, from a ParseState stream, reading them
 * in that fixed order after skipping one leading value.
 */
using System;
using System.Collections.Generic;

namespace Banpick.ML
{
    [Serializable]
    public class StrategyModel
    {
        public List<List<float>> Chaining;
        public List<List<float>> Distance;
        public List<List<float>> Timing;

        private static List<List<float>> ParseList(ParseState s)
        {
            // Layout is a row count, then each row's length followed by its values; a count of
            // zero yields an empty table.
            var count = (int)s.Next();
            var l = new List<List<float>>();
            for (int i = 0; i < count; i++)
            {
                var size = (int)s.Next();
                var ll = new List<float>();
                for (int j = 0; j < size; j++)
                {
                    ll.Add(s.Next());
                }
                l.Add(ll);
            }
            return l;
        }

        public static StrategyModel Parse(ParseState s)
        {
            s.Next();
            var newModel = new StrategyModel();

            newModel.Chaining = ParseList(s);
            newModel.Distance = ParseList(s);
            newModel.Timing = ParseList(s);

            return newModel;
        }
    }
}
