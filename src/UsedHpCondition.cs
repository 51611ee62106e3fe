/*
 * Passes when the target's missing HP reaches Used: MaxHp 100, Hp 70 and Used 30 pass.
 */
using UnityEngine;
[CreateAssetMenu(fileName = "UsedHpCondition", menuName = "Condition/UsedHpCondition")]
public class UsedHpCondition : UseCondition
{
    public int Used;
    public override bool CanUseTo(Actionable user, Targetable target)
    {
        return target.MaxHp - target.Hp >= Used;
    }
}
