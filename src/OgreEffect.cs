/*
 * Adds an OgreState to the target, built from the user, AddValue and the Effect name.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "Ogre", menuName = "AddStatConfig/OgreEffect")]
public class OgreEffect : ActionEffect
{
    public int AddValue;
    public string Effect;
    public override void Apply(ActionTarget user, ActionTarget Target)
    {
        Target.Target.AddState(new OgreState(user.Target.Game, user.Target, AddValue, Effect));
    }
}
