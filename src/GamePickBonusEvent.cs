/*
 * When the target athlete fields a champion, the first one found gets a PickBonusState if it is
 * Champ; otherwise the athlete's request is rejected.
 */
using System.Collections.Generic;
using UnityEngine;

public class GamePickBonusEvent : IAthleteTargetGameEvent
{
    public Athlete Target { get;set; }
    public string Champ;

    public void OnStart(Game game)
    {
        List<Champion> targets = game.FindChampions(c => c.Athlete.ID == Target.ID);
        if (targets.Count == 0) return;

        if (targets[0].ID != Champ)
        {
            Target.RejectRequest();
            return;
        }

        targets[0].AddState(new PickBonusState());
    }
}
