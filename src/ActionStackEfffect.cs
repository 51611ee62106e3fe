/*
 * Applying adds a new ActionStackState to the target, built from the configured Action name and
 * the ResetOnDead flag.
 */
using System;
using UnityEngine;

[CreateAssetMenu(fileName = "ActionStack", menuName = "AddStatConfig/ActionStackEffect")]
public class ActionStackEfffect : ActionEffect
{
    public string Action;
    public bool ResetOnDead;

    public override void Apply(ActionTarget user, ActionTarget Target)
    {
        Target.Target.AddState(new ActionStackState(Action, ResetOnDead));
    }
}
