/*
 * Champion variant whose move speed is taken straight from its patch, with the speed multiplier
 * fixed at 0; both constructors just forward to Champion.
 */
using UnityEngine;

public class Ogre : Champion
{
    public override int MoveSpeed => GetPatch().MoveSpeed;
    public override int MoveSpeedMult => 0;

    public Ogre(Game game, ChampionInfo info, TeamType team, PatchData patch, LinkType link = LinkType.None) : base(game, info, team, patch,
        link)
    {
    }

    public Ogre(Game game, ChampionInfo info, TeamType team, Vector2Int position, PatchData patch,
        LinkType link = LinkType.None) : base(game, info, team, position, patch, link)
    {
    }
}
