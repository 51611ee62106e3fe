using UnityEngine;

/// <summary>
/// Makes the game spawn an Ogre instead of a plain Champion for assets of this type.
/// </summary>
[CreateAssetMenu(fileName = "OgreInfo", menuName = "ChampionConfig/Ogre")]
public class OgreInfo : ChampionInfo
{
    public override Champion Create(Game game, TeamType team, PatchData patch, LinkType link = LinkType.None)
    {
        return new Ogre(game, this, team, patch, link);
    }

    public override Champion Create(Game game, TeamType team, Vector2Int pos, PatchData patch, LinkType link = LinkType.None)
    {
        return new Ogre(game, this, team, pos, patch, link);
    }
}
