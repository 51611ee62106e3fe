/*
 * Revives the most recently dead enemy champion as an ult-linked ally at the user's position plus
 * Offset. The copy takes the user's athlete from AthleteBuffState, is linked to the user and runs
 * its passive before it is added to the game. Nothing happens if the user is not IChampionable or
 * no enemy champion is dead.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "Necro", menuName = "Config/NecroEffect")]
public class NecroEffect : ActionEffect
{
    public Vector2Int Offset;

    public override void Apply(ActionTarget user, ActionTarget target)
    {
        if (!(user.Target is IChampionable controller))
            return;
        var game = user.Target.Game;
        var die = game.GetAllEntity<Champion>(c => c.Team != user.Target.Team && c.IsDead)
            .MaxBy(c => c.DeathFrame);
        if (die == null) return;
        var pos = user.Target.Position + Offset;
        var champion = die.GetInfo().Create(game, user.Target.Team, pos, die.GetPatch(), LinkType.UltLink);
        var dodam = user.Target.FindState<AthleteBuffState>();
        champion.SetAthlete(dodam.Athlete, dodam.Athlete.IsChange);
        controller.AsChampion.Link(champion, LinkType.UltLink);
        champion.RunPassive();
        game.AddEntity(champion);
    }

    protected override float EffectScore(Actionable user, ActionTarget target)
    {
        return 2;
    }
}
