/*
 * An IGameEvent whose start hook gathers the game's current unlinked champions.
 */
using System.Collections.Generic;

public class ChampionPatchEvent : IGameEvent
{
    public void OnStart(Game game)
    {
        List<Champion> targets = game.FindChampions();
    }
}
