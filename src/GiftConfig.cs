/*
 * Per-league-level gift settings, where each GiftProb pairs a Material float with a list of floats
 * kept per item level.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

[Serializable]
public class GiftProb
{
    public float Material;
    public List<float> ByItemLevel;
}

[CreateAssetMenu(fileName = "GiftConfig", menuName = "DataConfig/GiftConfig")]
public class GiftConfig : ScriptableObject
{
    public List<GiftProb> ByLeagueLevel;
}
