/*
 * Converts between experience totals and stat levels, and rolls growth experience from age-indexed
 * tables chosen by potential.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Newtonsoft.Json;



[Serializable]
public class ExpParams
{
    public float Base;
    public float Mul;
    public float Exp;

    /// <summary>
    /// Inverts GetExp with a floor: with Base 0, Mul 10 and Exp 2, exp 100 gives floor(sqrt(10)) =
    /// 3, and anything below GetExp(1) = 10 returns 1.
    /// </summary>
    public int GetStat(int exp)
    {
        if (exp < GetExp(1)) return 1;
        return Mathf.FloorToInt(Mathf.Pow((exp - Base) / Mul, 1.0f / Exp));
    }

    public int GetExp(int stat) => Mathf.CeilToInt(Mul * Mathf.Pow(stat, Exp) + Base);
}

[Serializable]
public class GetByAge
{
    public List<int> Value;

    public int Get(int age)
    {
        // Age 17 reads the first entry; younger ages clamp to it, and ages past the end of the
        // list reuse the last entry.
        return Value[Mathf.Clamp(age - 17, 0, Value.Count - 1)];
    }
}

[CreateAssetMenu(fileName = "GrowthConfig", menuName = "Config/GrowthConfig")]
public class GrowthConfig : ScriptableObject
{
    public ExpParams Stat;
    public ExpParams Champ;
    public List<GetByAge> BaseGet;
    public List<GetByAge> TrainingPointGet;

    public int GetTrainingExp(int age, int poten, int training)
    {
        // Rolls 0.9 to 1.1 times the table value times training; for example, a value of 20 with
        // training 3 gives 54 to 66.
        return Mathf.RoundToInt(UnityEngine.Random.Range(0.9f, 1.1f) * TrainingPointGet[poten].Get(age) * training);
    }

    public int GetBaseExp(int age, int poten)
    {
        return Mathf.RoundToInt(UnityEngine.Random.Range(0.9f, 1.1f) * BaseGet[poten].Get(age));
    }
}
