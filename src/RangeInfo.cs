/*
 * Integer bounds sampled through UnityEngine.Random or through a passed IRandomInterface.
 */
using UnityEngine;

[System.Serializable]
public class RangeInfo
{
    public int Min;
    public int Max;
    public float RandomFloat()
    {
        return Random.Range((float)Min, (float)Max);
    }
    public float RandomFloat(IRandomInterface rand)
    {
        return rand.Range((float)Min, (float)Max);
    }
    public int RandomInt(IRandomInterface rand)
    {
        return rand.Range(Min, Max);
    }
    /// <summary>
    /// UnityEngine's int overload excludes Max, so Min 1 and Max 4 give 1, 2 or 3.
    /// </summary>
    public int RandomInt()
    {
        return Random.Range(Min, Max);
    }
}
