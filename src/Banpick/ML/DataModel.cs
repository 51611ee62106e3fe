/*
 * Reads a tree of model weights from a stream of floats and evaluates a pair of champions.
 * ParseState hands out one float at a time through BinaryReader.ReadSingle. DataModel reads a
 * discarded header float and then two counted lists of PairModel. Each PairModel reads its own
 * header float, two linear layers and two ChampModels. PairModel.Apply encodes each champion with
 * its own ChampModel, joins the rows, and runs Join, ReLU and Accumulate down to one score.
 */
using System;
using System.Collections.Generic;

namespace Banpick.ML
{
    [Serializable]
    public class PairModel
    {
        public static PairModel Parse(ParseState s)
        {
            s.Next();
            // The stream stores Accumulate before Join and Me before Other; these initializers run
            // in the written order, which must match that layout.
            return new()
            {
                Accumulate = LinearModel.Parse(s),
                Join = LinearModel.Parse(s),
                Me = ChampModel.Parse(s),
                Other = ChampModel.Parse(s)
            };
        }

        public ChampModel Me;
        public ChampModel Other;
        public LinearModel Join;
        public LinearModel Accumulate;

        public float Apply(ChampionInfo me, ChampionInfo other)
        {
            List<List<float>> ap = Me.Apply(me);
            List<List<float>> bp = Other.Apply(other);
            // The other champion's features are appended after this one's, so Join sees the two
            // encodings side by side in one row.
            ap[0].AddRange(bp[0]);
            List<List<float>> i = ap;
            i = Join.Apply(i);
            i = Matrix.Relu(i);
            i = Accumulate.Apply(i);
            // Only the first value of the first row is returned as the pair's score.
            return i[0][0];
        }
    }

    public class ParseState
    {
        private System.IO.BinaryReader Reader;

        public ParseState(System.IO.BinaryReader reader)
        {
            Reader = reader;
        }
        public float Next() => Reader.ReadSingle();
    }

    [Serializable]
    public class DataModel
    {
        public List<PairModel> Counter;
        public List<PairModel> Synergy;

        private static List<PairModel> ParsePairs(ParseState s)
        {
            // Counts are stored as floats and truncated to int; a count of zero yields an empty
            // list.
            int n = (int)s.Next();
            List<PairModel> result = new();
            for (int i = 0; i < n; i++)
            {
                result.Add(PairModel.Parse(s));
            }
            return result;
        }
        public static DataModel Parse(ParseState s)
        {
            DataModel result = new();
            s.Next();
            result.Counter = ParsePairs(s);
            result.Synergy = ParsePairs(s);
            return result;
        }
    }
}
