/*
 * Adds a TargetMoveState with MoveSpeedBuff to the user itself, whatever the target is; the user
 * is passed through an as-cast to Actionable.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "TargetMove", menuName = "AddStatConfig/TargetMoveEffect")]
public class TargetMoveEffect : ActionEffect
{
    public int MoveSpeedBuff;

    public override void Apply(ActionTarget user, ActionTarget target)
    {
        user.Target.AddState(new TargetMoveState(user.Target as Actionable, MoveSpeedBuff));
    }
    protected override float EffectScore(Actionable user, ActionTarget target)
    {
        return 2;
    }
}
