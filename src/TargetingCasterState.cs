/*
 * Holds the caster's current target and whether that target has been attacked.
 */
using UnityEngine;

public class TargetingCasterState : State
{
    public Targetable Target;
    public bool Triggered;

    public TargetingCasterState(Targetable target)
    {
        this.Target = target;
    }
}
