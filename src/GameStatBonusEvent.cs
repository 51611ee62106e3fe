/*
 * When the target athlete fields a champion, the first one found gets a StatBonusState built from
 * Attack and Defence.
 */
using System.Collections.Generic;

public class GameStatBonusEvent : IAthleteTargetGameEvent
{
    public Athlete Target { get; set; }
    public int Attack;
    public int Defence;

    public void OnStart(Game game)
    {
        List<Champion> targets = game.FindChampions(c => c.Athlete.ID == Target.ID);
        if (targets.Count == 0) return;

        targets[0].AddState(new StatBonusState(Attack, Defence));
    }
}
