/*
 * Blocks movement after a delay. With the Single range type it uses target.Target directly, with
 * no CanUseTo or death check. Other range types pick every live entity that CanUseTo accepts at
 * target.Position. Each Use sends the visual event at once, then lets a DelayedApplyState add the
 * BlockMoveState after Delay.
 */
using System;
using UnityEngine;

[CreateAssetMenu(fileName = "BlockMoveEffect", menuName = "MoveConfig/BlockMoveEffect")]
public class BlockMoveEffect : ActionEffect
{
    public int Delay;
    public int BlockMoveDuration;
    public string Effect;

    public override void Apply(ActionTarget user, ActionTarget target)
    {
        if (RangeType == ActionRangeType.Single)
        {
            Use(user.Target, target.Target);
        }
        else
        {
            foreach(Targetable c in user.Target.Game.GetAllLiveEntity<Targetable>((Targetable c) =>
            {
                return !c.IsDead && CanUseTo(user, new ActionTarget(c, target.Position));
            }))
            {
                Use(user.Target, c);
            }
        }
    }

    void Use(Targetable user, Targetable target)
    {
        Game game = user.Game;
        // An empty Effect means no visual; the name is still passed to BlockMoveState.
        if(Effect != "") {
            game.AddEvent(new TargetEffectEvent(target.Name, game.Frame, Effect, BlockMoveDuration, target.Name, Vector2Int.zero));
        }
        target.AddState(new DelayedApplyState(Delay, game, false, delegate()
        {
            // Checked again when the delay ends, because the target may have died while the delay
            // ran.
            if (target.IsDead)
            {
                return;
            }
            target.AddState(new BlockMoveState(game, BlockMoveDuration, Effect));
        }));
    }

    protected override float EffectScore(Actionable user, ActionTarget target)
    {
        return 2;
    }
}
