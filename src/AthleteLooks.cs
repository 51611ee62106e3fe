/*
 * Rolls a random appearance by drawing, for each look slot, an index into the matching HairConfig
 * list and keeping it as a plain int in a serializable object.
 */
using System;

/// <summary>
/// Indexes into the HairConfig lists that dress an athlete.
/// </summary>
[Serializable]
public class AthleteLooks
{
    public int Hair;
    public int HairColor;
    public int TopColor;
    public int PantsColor;
    public int BootsColor;
    public int Glasses;
    public int Necklace;
    public int FaceTatoo;

    /// <summary>
    /// Each slot is drawn on its own. Unity's integer Random.Range excludes its upper bound, so a
    /// list of 3 gives 0, 1 or 2, and an index always fits its list.
    /// </summary>
    public static AthleteLooks CreateRandom(HairConfig config)
    {
        return new AthleteLooks
        {
            Hair = Pick(config.Hairs.Count),
            HairColor = Pick(config.HairColors.Count),
            TopColor = Pick(config.Tops.Count),
            PantsColor = Pick(config.Pants.Count),
            BootsColor = Pick(config.Boots.Count),
            Glasses = Pick(config.Glasses.Count),
            Necklace = Pick(config.Necklaces.Count),
            FaceTatoo = Pick(config.Tatoos.Count),
        };
    }

    // An empty list leaves index 0.
    static int Pick(int count) => count == 0 ? 0 : UnityEngine.Random.Range(0, count);
}
