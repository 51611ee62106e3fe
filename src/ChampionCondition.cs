/*
 * Accepts only Champion targets, plus Ghoul targets when CanApplyToGhoul is set; the user is
 * ignored.
 */
using UnityEngine;
[CreateAssetMenu(fileName = "ChampionCondition", menuName = "Condition/ChampionCondition")]
public class ChampionCondition : UseCondition
{
    public bool CanApplyToGhoul;
    public override bool CanUseTo(Actionable user, Targetable target)
    {
        return target is Champion || (CanApplyToGhoul && target is Ghoul);
    }
}
