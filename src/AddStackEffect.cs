/*
 * Adds Added stacks to the ActionStackState of the user, not of the target, and does nothing when
 * the user has no such state.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "AddStackEffect", menuName = "AddStatConfig/AddStackEffect")]
public class AddStackEffect : ActionEffect
{
    public int Added;
    public override void Apply(ActionTarget user, ActionTarget Target)
    {
        ActionStackState state = user.Target.FindState<ActionStackState>();
        if (state == null)
        {
            return;
        }

        state.AddStack(user.Target, Added);
    }

}
