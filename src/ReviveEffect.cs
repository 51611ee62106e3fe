/*
 * Shortens the respawn wait of every dead, ally-targetable champion on the user's team and ignores
 * the chosen target. CanUseTo passes only while at least one such champion exists.
 */
using UnityEngine;

[CreateAssetMenuAttribute(fileName = "Revive", menuName = "Config/ReviveEffect")]
public class ReviveEffect : ActionEffect
{
    public override void Apply(ActionTarget user, ActionTarget target)
    {
        var dead = user.Target.Game.GetAllLiveEntity<Champion>(c => c.IsDead && c.Team == user.Target.Team && c.CanAllyTarget);
        foreach (var c in dead)
        {
            Use(user, c);
        }
    }

    protected override float EffectScore(Actionable user, ActionTarget target)
    {
        return 2;
    }

    protected virtual void Use(ActionTarget user, Targetable target) 
    {
        // Backdates the death so Frame minus DeathFrame is 7 short of RespawnTime: Frame 1000 and
        // RespawnTime 300 give DeathFrame 707, which is 293 frames ago.
        var game = user.Target.Game;
        (target as Champion).DeathFrame = game.Frame - game.RespawnTime + 7;
    }

    public override bool CanUseTo(ActionTarget user, ActionTarget target)
    {
        var dead = user.Target.Game.GetAllLiveEntity<Champion>(c => c.IsDead && c.Team == user.Target.Team && c.CanAllyTarget);
        var knight = user.Target.Game.GetAllLiveEntity<Champion>(c => c.ID == "Knight");
        return dead.Count > 0;
    }
}
