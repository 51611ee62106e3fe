using System;

/// <summary>
/// An athlete's stats as of a day.
/// </summary>
[Serializable]
public class StatPoint
{
    public int Season;
    public int Day;
    public AthleteStat Stat;
}
