/*
 * Two teams, and an extension method that returns the opposing team.
 */
using UnityEngine;

public enum TeamType
{
    Blue,
    Red,
}

public static class TeamTypeExt
{
    public static TeamType Enemy(this TeamType type)
    {
        return type == TeamType.Blue ? TeamType.Red : TeamType.Blue;
    }
}
