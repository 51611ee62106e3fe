/*
 * Adds a ShadowmancerUltState to the target, built from the user as a Champion and MagicPerStack.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "ShadowmancerUlt", menuName = "AddStatConfig/ShadowmancerUltEffect")]
public class ShadowmancerUltEffect : ActionEffect
{
    public int MagicPerStack;

    public override void Apply(ActionTarget user, ActionTarget target)
    {
        target.Target.AddState(new ShadowmancerUltState(user.Target.Game, user.Target as Champion, MagicPerStack));
    }
}
