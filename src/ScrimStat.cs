/*
 * Saved scrim record: the team ID, the set scores and lists of match stats for each side, plus a
 * holder class for one MatchStat.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
public class MatchStatWrapper
{
    public MatchStat Stat;
}
[Serializable]
public class ScrimStat : Savable
{
    public int TeamID;
    public int BlueScore;
    public int RedScore;
    public List<MatchStat> BlueStat = new List<MatchStat>();
    public List<MatchStat> RedStat = new List<MatchStat>();
}
