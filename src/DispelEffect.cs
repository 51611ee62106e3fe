/*
 * Removes from the target every ICCState whose IsCC is set, then posts an EffectEvent on the
 * target when Effect is not empty.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "Dispel", menuName = "EffectConfig/DispelEffect")]
public class DispelEffect : ActionEffect
{
    public string Effect;

    public override void Apply(ActionTarget user, ActionTarget Target)
    {
        var game = user.Target.Game;
        Target.Target.RemoveState(s => s is ICCState CC && CC.IsCC);
        if (Effect != "")
            user.Target.Game.AddEvent(new EffectEvent(Target.Target.Name, game.Frame, Effect, -1, Vector2Int.zero));
    }
}
