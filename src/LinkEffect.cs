/*
 * Creates a linked copy of a champion user 25 units to its left, built from the user's info and
 * patch. It copies the athlete from the user's AthleteBuffState, links the copy to the user and
 * adds it to the game.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "Link", menuName = "Config/LinkEffect")]
public class LinkEffect : ActionEffect
{
    public override void Apply(ActionTarget user, ActionTarget target)
    {
        if (!(user.Target is IChampionable champ)) return;
        var champ_user = champ.AsChampion;

        var game = user.Target.Game;
        var pos = user.Target.Position;
        pos.x -= 25;
        var link = champ_user.GetInfo().Create(game, user.Target.Team, pos, champ_user.GetPatch(), LinkType.NotUltLink);
        
        var state = user.Target.FindState<AthleteBuffState>();
        // The athlete and its IsChange flag come from the user's AthleteBuffState.
        link.SetAthlete(state.Athlete, state.Athlete.IsChange);

        // The link is registered with the user before the copy enters the game.
        champ_user.Link(link, LinkType.NotUltLink);
        game.AddEntity(link);
    }
}
