/*
 * Passes only when the target holds a crowd-control state whose IsCC is true; the user is ignored.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "HitCondition", menuName = "Condition/HitCondition")]
public class HitCondition : UseCondition
{
    public override bool CanUseTo(Actionable user, Targetable target)
    {
        return target.HasState<State>(s => s is ICCState cc && cc.IsCC);
    }
}
