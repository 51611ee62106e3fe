/*
 * Shows an entity's kill-plus-assist total on each stat event, and broadcasts it as a
 * GhostStackEvent when the stat's athlete belongs to the team with ID 0.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class GhostView : MonoBehaviour
{
	public Text StackText;

    public void Init(GameView view, int id)
    {
        view.Subscribe<MatchStatEvent>(id, OnMatchStat);
    }

    private void OnMatchStat(MatchStatEvent context)
    {
        StackText.text = $"{context.Stat.Kill + context.Stat.Assist}";
        var athlete = Store.Global.Get<Athlete>(context.ID);
        // A missing team compares as null, so nothing is published.
        if(athlete.Team?.ID == 0)
        {
			EventHandler.Publish(new GhostStackEvent { Stack = context.Stat.Kill + context.Stat.Assist });
        }
    }
}
