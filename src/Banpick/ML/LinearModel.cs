/*
 * Loads an affine layer from a ParseState stream and evaluates it as Weight times a vector plus
 * Bias.
 */
using Banpick;
using Banpick.ML;
using System;
using System.Collections.Generic;

namespace Banpick.ML
{
    [Serializable]
    public class LinearModel
    {
        public List<List<float>> Weight;
        public List<List<float>> Bias;

        private static List<List<float>> ParseList(ParseState s)
        {
            // Reads a row count, then for each row a length and that many values; for example
            // 2,1,a,2,b,c gives [[a],[b,c]].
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

        public static LinearModel Parse(ParseState s)
        {
            // Skips one leading value, then reads Bias before Weight, so the stream must store
            // them in that order.
            s.Next();
            var newModel = new LinearModel();

            newModel.Bias = ParseList(s);
            newModel.Weight = ParseList(s);

            return newModel;
        }

        public List<List<float>> Apply(List<List<float>> inp)
        {
            // Only inp[0] is used as the vector; Bias should be one row of Weight.Count values to
            // match MulVec's one-row result.
            return Matrix.Add(Matrix.MulVec(Weight, inp[0]), Bias);
        }

    }
}
