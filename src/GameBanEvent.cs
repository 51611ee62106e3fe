/*
 * When the target athlete fields a champion and Champ was banned by neither side, the athlete's
 * request is rejected.
 */
using System.Collections.Generic;

public class GameBanEvent : IAthleteTargetGameEvent
{
    public Athlete Target { get; set; }
    public string Champ;

    public void OnStart(Game game)
    {
        List<Champion> targets = game.FindChampions(c => c.Athlete.ID == Target.ID);
        if (targets.Count == 0) return;

        if (!(game.BlueBan.Contains(Champ) || game.RedBan.Contains(Champ)))
        {
            Target.RejectRequest();
        }
    }
}
