/*
 * Row-major matrix helpers over nested float lists for the ML models: matrix product,
 * matrix-vector product, elementwise sum and ReLU, each building a new list and only reading its
 * inputs.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using ZeroFormatter;

namespace Banpick.ML
{
    [Serializable]
    public static class Matrix
    {
        /// <summary>
        /// 행렬을 곱합니다
        /// </summary>
        public static List<List<float>> Mul(List<List<float>> l, List<List<float>> r)
        {
            // The result is l.Count by r[0].Count and starts at zero, so r needs at least one row.
            var result = new List<List<float>>();
            for (int i = 0; i < l.Count; i++)
            {
                result.Add(new List<float>());
                for (int j = 0; j < r[0].Count; j++)
                {
                    result[i].Add(0.0f);
                }
            }

            // Accumulates result[i][k] as the sum over j of l[i][j]*r[j][k]; the inner size is
            // taken from l[0], so r needs that many rows.
            for (int i = 0; i < l.Count; i++)
            {
                for (int j = 0; j < l[0].Count; j++)
                {
                    for (int k = 0; k < r[0].Count; k++)
                    {
                        result[i][k] += l[i][j] * r[j][k];
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// 행렬을 벡터에 곱합니다
        /// </summary>
        public static List<List<float>> MulVec(List<List<float>> l, List<float> r)
        {
            // Returns a one-row matrix of l's row dot products with r; for example [[1,2],[3,4]]
            // with [5,6] gives [[17,39]].
            var result = new List<float>();
            for (int j = 0; j < l.Count; j++)
            {
                result.Add(0.0f);
            }
            for (int j = 0; j < l.Count; j++)
            {
                for (int k = 0; k < l[0].Count; k++)
                {
                    result[j] += l[j][k] * r[k];
                }
            }
            return new List<List<float>>() { result };
        }

        /// <summary>
        /// 행렬을 더합니다
        /// </summary>
        public static List<List<float>> Add(List<List<float>> l, List<List<float>> r)
        {
            // The shape follows l, so r needs at least as many rows and entries per row.
            var result = new List<List<float>>();
            for (int i = 0; i < l.Count; i++)
            {
                result.Add(new List<float>());
                for (int j = 0; j < l[i].Count; j++)
                {
                    result[i].Add(l[i][j] + r[i][j]);
                }
            }
            return result;
        }

        /// <summary>
        /// 행렬에 relu 함수를 적용합니다
        /// </summary>
        public static List<List<float>> Relu(List<List<float>> x)
        {
            // Clamps negatives to zero entry by entry; for example [-1, 2] becomes [0, 2].
            return x.Select(xi => xi.Select(v => Mathf.Max(v, 0)).ToList()).ToList();
        }
    }
}
