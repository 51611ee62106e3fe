/*
 * Extension methods on LeagueLevel give each level's localisation key and step through the ladder
 * Amateur, SemiPro, Pro2, Pro. An unlisted level yields an empty key.
 */
using System;
using UnityEngine;

public static class LeagueLevelExt
{
    public static string ToI18nString(this LeagueLevel level)
    {
        switch(level)
        {
            case LeagueLevel.Amateur:
                {
                    return "league.level.amateur";
                }
            case LeagueLevel.SemiPro:
                {
                    return "league.level.semi_pro";
                }
            case LeagueLevel.Pro2:
                {
                    return "league.level.pro2";
                }
            case LeagueLevel.Pro:
                {
                    return "league.level.pro";
                }
        }

        return "";
    }

    /// <summary>
    /// Pro and any unlisted level have no higher tier, so null is returned.
    /// </summary>
    public static LeagueLevel? Next(this LeagueLevel level)
    {
        switch(level)
        {
            case LeagueLevel.Amateur:
                return LeagueLevel.SemiPro;
            case LeagueLevel.SemiPro:
                return LeagueLevel.Pro2;
            case LeagueLevel.Pro2:
                return LeagueLevel.Pro;
        }

        return null;
    }

    /// <summary>
    /// Amateur and any unlisted level have no lower tier and return null.
    /// </summary>
    public static LeagueLevel? Prev(this LeagueLevel level)
    {
        switch (level)
        {
            case LeagueLevel.SemiPro:
                return LeagueLevel.Amateur;
            case LeagueLevel.Pro2:
                return LeagueLevel.SemiPro;
            case LeagueLevel.Pro:
                return LeagueLevel.Pro2;
        }

        return null;
    }
}
