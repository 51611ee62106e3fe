using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// An action asset: its effects run at their frames over EndFrame frames, then it cools down for
/// Delay frames (both scaled by the unit's speed). Named "Move", "BaseAttack", "Skill" or "Ult".
/// </summary>
[CreateAssetMenu(fileName = "Action", menuName = "Config/Action")]
public class Action : ActionBase
{
    public int Delay;
    public int EndFrame;
    public string Audio;
    public bool IsUlt;
    public bool CanOverlap;
    public List<ActionEffect> Effects;
    /// <summary>
    /// All must pass for the chosen target; each is applied when the action is used.
    /// </summary>
    public List<UseCondition> Conditions;

    public override ActionPlayer GetActionPlayer(Game game, Actionable caster, PatchData patch)
    {
        return new ActionPlayer(this, game, caster, patch);
    }
}
