/*
 * Base condition: Apply does nothing and CanUseTo passes every user and target.
 */
using UnityEngine;

public class UseCondition : ScriptableObject
{
    public virtual void Apply(Targetable user, ActionTarget target) { }
    public virtual bool CanUseTo(Actionable user, Targetable target)
    {
        return true;
    }
}
