/*
 * Skips targets with super armor. Otherwise it adds a HitState, then a MoveState that uses
 * Duration, Speed and Type and starts from the user's position.
 */
using System;
using UnityEngine;

[CreateAssetMenu(fileName = "Knockback", menuName = "Config/KnockbackEffect")]
public class KnockbackEffect : ActionEffect
{
    public int Duration;
    public int BackDuration;
    public int Speed;
    public MoveType Type;

    public override void Apply(ActionTarget user, ActionTarget target)
    {
        Game game = target.Target.Game;

        if (target.Target.SuperArmor)
        {
            return;
        }

        target.Target.AddState(new HitState(game, Duration, null));
        target.Target.AddState(new MoveState(game, user.Position, Duration, Speed, Type, true, true));
    }
}
