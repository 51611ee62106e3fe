/*
 * Serializable champion categories, with Total placed ahead of the five roles.
 */
using System;

[Serializable]
public enum ChampionCategory
{
    Total,
    Melee,
    Ranger,
    Magic,
    Priest,
    Assassin,
}
