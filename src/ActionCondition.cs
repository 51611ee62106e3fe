/*
 * Lets a user that can act, or one under an active crowd-control state, always pass; any other
 * user passes only if its ActionState's PlayerName is in CanUseWith.
 */
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(fileName = "ActionCondition", menuName = "Condition/ActionCondition")]
public class ActionCondition : UseCondition
{
    public List<string> CanUseWith;
    public override bool CanUseTo(Actionable user, Targetable target)
    {
        var an = user.FindState<ActionState>();
        if(!user.CanAct && !user.HasState<State>(s => s is ICCState cc && cc.IsCC))
            return CanUseWith.Contains(an?.PlayerName);
        return true;
    }
}
