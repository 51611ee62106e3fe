/*
 * Forwards initialisation to ChampionView and adds no behaviour of its own.
 */
using UnityEngine;
using UnityEngine.UI;

public class CoffinView : ChampionView
{
    public override void Init(GameView view, EntitySpawnData e)
    {
        base.Init(view,e);
    }

}
