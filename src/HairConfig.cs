/*
 * Lists of hair sprites, clothing colour sets, hair colours and accessory sprites that
 * AthleteConfig.CreateAthlete hands to AthleteLooks.CreateRandom.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class ColorSet
{
    public Color Light;
    public Color Dark;
}

[Serializable]
public class HairColor
{
    public Color Normal;
    public Color Dark;
    public Color Highlight;
}
[CreateAssetMenu(fileName = "HairConfig", menuName = "Config/HairConfig")]
public class HairConfig : ScriptableObject
{
    public List<Sprite> Hairs;
    public List<ColorSet> Tops;
    public List<ColorSet> Pants;
    public List<ColorSet> Boots;
    public List<HairColor> HairColors;

    public List<Sprite> Necklaces;
    public List<Sprite> Tatoos;
    public List<Sprite> Glasses;
}
