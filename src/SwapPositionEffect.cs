/*
 * Swaps the user's place with the farthest living entity of another team after Delay frames, then
 * roots that entity. Visuals are queued immediately, but the swap itself runs inside a
 * DelayedApplyState callback on the user and uses the positions at that later frame.
 */
using System.Linq;
using UnityEngine;

[CreateAssetMenuAttribute(fileName = "SwapPositionEffect", menuName = "MoveConfig/SwapPositionEffect")]
public class SwapPositionEffect : ActionEffect
{
    public int BlockMoveDuration;
    public int Delay;
    public string Effect;
    public string RootEffect;
    public override void Apply(ActionTarget user, ActionTarget target)
    {
        // MaxBy on distance picks the farthest opponent, not the nearest.
        var swapped = user.Target.Game.GetAllLiveEntity<Targetable>(c => !c.IsDead && c.Team != user.Target.Team).MaxBy(c => c.Distance(user.Target));
        var game = user.Target.Game;
        if (Effect != "")
        {
            game.AddEvent(new EffectEvent(user.Target.Name, game.Frame, Effect, -1, user.Position));
            game.AddEvent(new EffectEvent(swapped.Name, game.Frame, Effect, -1, user.Position));
        }
        user.Target.AddState(new DelayedApplyState(Delay, game, true, () =>
        {
            // The chosen entity is checked again when the delay ends; if it died or gained
            // SuperArmor in the meantime, nothing swaps.
            if (swapped.IsDead || swapped.SuperArmor)
                return;
            var temp = swapped.Position;
            swapped.Position = user.Target.Position;
            user.Target.Position = temp;
            game.AddEvent(new TeleportEvent(user.Target.Name, game.Frame, user.Target.Position));
            game.AddEvent(new TeleportEvent(swapped.Name, game.Frame, swapped.Position));
            swapped.AddState(new BlockMoveState(game, BlockMoveDuration, RootEffect));
            game.AddEvent(new TargetEffectEvent(swapped.Name, game.Frame, RootEffect, BlockMoveDuration,
                swapped.Name, Vector2Int.zero));
        }));
    }

    public override bool CanUseTo(ActionTarget user, ActionTarget target)
    {
        // Usable whenever any enemy is alive; the given target plays no part.
        return user.Target.Enemies.Where(e => !e.IsDead).Count() > 0;
    }

    protected override float EffectScore(Actionable user, ActionTarget target)
    {
        return 2;
    }
}
