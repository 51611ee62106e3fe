/*
 * Adds a WerewolfState to the user with MoveSpeed, BlockMoveDuration and the effect name; the
 * target is not used.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "Werewolf", menuName = "AddStatConfig/WerewolfEffect")]
public class WerewolfEffect : ActionEffect
{
    public int MoveSpeed;
    public int BlockMoveDuration;
    public string Effect;

    public override void Apply(ActionTarget user, ActionTarget target)
    {
        user.Target.AddState(new WerewolfState(user.Target.Game, user.Target, MoveSpeed, BlockMoveDuration, Effect));
    }
}
