/*
 * Extension methods that map each ChampionCategory to a string key and step through the categories
 * in a fixed cycle: Total, Melee, Ranger, Magic, Priest, Assassin, then back to Total. Next and
 * Prev are exact inverses, so paging forward and then back returns to the same category. All three
 * methods throw InvalidOperationException for any enum value they do not list.
 */
using System;

public static class ChampionCategoryExt
{
    /// <summary>
    /// Keys use the lowercase member name, except Magic, whose key ends in magician.
    /// </summary>
    public static string ToKey(this ChampionCategory category)
    {
        switch (category)
        {
            case ChampionCategory.Total:
                return "champion.category.total";
            case ChampionCategory.Melee:
                return "champion.category.melee";
            case ChampionCategory.Ranger:
                return "champion.category.ranger";
            case ChampionCategory.Magic:
                return "champion.category.magician";
            case ChampionCategory.Priest:
                return "champion.category.priest";
            case ChampionCategory.Assassin:
                return "champion.category.assassin";
        }
        throw new InvalidOperationException();
    }

    /// <summary>
    /// Assassin wraps around to Total, so repeated calls never run out.
    /// </summary>
    public static ChampionCategory Next(this ChampionCategory category)
    {
        switch (category)
        {
            case ChampionCategory.Total:
                return ChampionCategory.Melee;
            case ChampionCategory.Melee:
                return ChampionCategory.Ranger;
            case ChampionCategory.Ranger:
                return ChampionCategory.Magic;
            case ChampionCategory.Magic:
                return ChampionCategory.Priest;
            case ChampionCategory.Priest:
                return ChampionCategory.Assassin;
            case ChampionCategory.Assassin:
                return ChampionCategory.Total;
        }
        throw new InvalidOperationException();
    }

    /// <summary>
    /// Total wraps back to Assassin, mirroring Next.
    /// </summary>
    public static ChampionCategory Prev(this ChampionCategory category)
    {
        switch (category)
        {
            case ChampionCategory.Total:
                return ChampionCategory.Assassin;
            case ChampionCategory.Melee:
                return ChampionCategory.Total;
            case ChampionCategory.Ranger:
                return ChampionCategory.Melee;
            case ChampionCategory.Magic:
                return ChampionCategory.Ranger;
            case ChampionCategory.Priest:
                return ChampionCategory.Magic;
            case ChampionCategory.Assassin:
                return ChampionCategory.Priest;
        }
        throw new InvalidOperationException();
    }
}
