/*
 * Turns a move into a MoveState on either the target or the user, depending on the effective
 * target type, and optionally queues a directional visual from the user to the target.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "Move", menuName = "Config/MoveEffect")]
public class MoveEffect : ActionEffect
{
    public bool IgnoreCollision;
    public MoveType Type;
    public int Speed;
    public int Duration;
    public bool IsBlockAct;
    public string Effect;

    public override void Apply(ActionTarget user, ActionTarget Target)
    {
        var game = Target.Target.Game;
        var type = TargetType;
        if (user.Target.HasState<ReverseTargetState>())
            type = TargetType.Reverse();
        // Enemy moves push the target itself; a SuperArmor target ignores the move entirely and
        // gets no state and no visual.
        if (type == ActionTargetType.Enemy)
        {
            if (Target.Target.SuperArmor)
                return;
            Target.Target.AddState(new MoveState(game, Target.Position, Duration, Speed, Type, IsBlockAct, false));
            if (Effect != "")
                game.AddEvent(new DirEffectEvent(Target.Target.Name, game.Frame, Effect, -1, user.Position, Target.Position));
        }
        else
        {
            // MoveToPos heads for the target entity's current position; other move types use the
            // ActionTarget's position.
            if(Type == MoveType.MoveToPos)
                user.Target.AddState(new MoveState(game, Target.Target.Position, Duration, Speed, Type, IsBlockAct, false));
            else
                user.Target.AddState(new MoveState(game, Target.Position, Duration, Speed, Type, IsBlockAct, false));
            if (Effect != "")
                game.AddEvent(new DirEffectEvent(user.Target.Name, game.Frame, Effect, -1, user.Position, Target.Position));
        }
    }

    protected override float EffectScore(Actionable user, ActionTarget target)
    {
        return 1;
    }

    /// <summary>
    /// Always usable, skipping any checks in the base CanUseTo; EffectScore is fixed at 1.
    /// </summary>
    public override bool CanUseTo(ActionTarget user, ActionTarget target)
    {
        return true;
    }
}
