/*
 * Counts respawns of champions on the same team as a given entity and shows the count. Init needs
 * that entity's champion view to exist already.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ShadowmancerView : MonoBehaviour
{
	public Text StackText;

    GameView View;
    int Stack;
    TeamType Team;

    public void Init(GameView view, int id)
    {
        View = view;
        Team = (View.GetChampionView(id).GetComponent<ChampionView>().Info as TargetableSpawnData).Team;
        // Not filtered by entity, so every respawn is checked against the team.
        view.Subscribe<RespawnEvent>(OnRespawn);
    }

    private void OnRespawn(RespawnEvent context)
    {
        var view = View.GetChampionView(context.Entity).GetComponent<ChampionView>();
        if((view.Info as TargetableSpawnData).Team != Team)
            return;

		Stack++;
        StackText.text = $"{Stack}";
    }
}
