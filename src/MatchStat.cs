/*
 * Serializable per-champion match line holding kills, deaths, assists, dealing, tanking, healing
 * and live duration.
 */
using System;

[Serializable]
public struct MatchStat {
    public string Champion;
    public int Kill;
    public int Death;
    public int Assist;
    public int Dealing;
    public int Tanking;
    public int Healing;
    public int LiveDuration;
}
