/*
 * Holds four trained layers for one champion and turns a ChampionInfo into a feature row. The
 * numeric stats go through Params, and the property indices are summed into 30 values with a bias
 * added. Three strategy choices each look up a learned row. These parts are concatenated into one
 * row, then passed through ReLU, the Wrapup layer and ReLU again. Parse fills the layers from the
 * stream in a fixed order.
 */
using System;
using System.Collections.Generic;

namespace Banpick.ML
{
    [Serializable]
    public class ChampModel
    {
        public static ChampModel Parse(ParseState s)
        {
            // One leading float is read and discarded before the four layers, so the stream layout
            // must carry it.
            s.Next();
            return new()
            {
                Params = LinearModel.Parse(s),
                Props = LinearModel.Parse(s),
                Strategy = StrategyModel.Parse(s),
                Wrapup = LinearModel.Parse(s),
            };
        }

        public LinearModel Params;
        public LinearModel Props;
        public StrategyModel Strategy;
        public LinearModel Wrapup;

        public List<List<float>> Apply(ChampionInfo info)
        {
            List<List<float>> result = Params.Apply(info.Params);
            List<List<float>> props = new();
            props.Add(new());
            for (var i = 0; i < 30; i++)
                props[0].Add(0);
            // Each property index adds column idx of Props.Weight to all 30 outputs. A duplicate
            // index is added twice, and an empty list leaves only the bias.
            foreach (int idx in info.Props)
                for (var i = 0; i < 30; i++)
                    props[0][i] += Props.Weight[i][idx];
            props = Matrix.Add(props, Props.Bias);
            // The enum values index the learned tables directly, so each table must have a row for
            // every value.
            var st = Strategy.Timing[(int)info.Strategy.Timing];
            var sc = Strategy.Chaining[(int)info.Strategy.Combo];
            var sd = Strategy.Distance[(int)info.Strategy.Distance];
            result[0].AddRange(props[0]);
            result[0].AddRange(st);
            result[0].AddRange(sc);
            result[0].AddRange(sd);
            result = Matrix.Relu(result);
            result = Wrapup.Apply(result);
            result = Matrix.Relu(result);
            return result;
        }
    }
}
