/*
 * Gives a BerserkerState to the user or to the target, chosen by the possibly reversed TargetType.
 * The state carries Buff, ApplyRatio and an ActionPlayer that plays BuffedAttack with the user's
 * patch.
 */
using System;
using UnityEngine;

[CreateAssetMenu(fileName = "Berserker", menuName = "Config/BerserkerEffect")]
public class BerserkerEffect : ActionEffect
{
    public StatBuff Buff;
    public Action BuffedAttack;
    public int ApplyRatio;

    public override void Apply(ActionTarget user, ActionTarget target)
    {
        ActionTargetType targetType = TargetType;
        if(user.Target.HasState<ReverseTargetState>()) {
            targetType = TargetType.Reverse();
        }
        Targetable apply = (targetType == ActionTargetType.Self) ? user.Target : target.Target;
        apply.Interact(user.Target);

        Game game = user.Target.Game;

        // The user must be a Champion here: for any other type, as yields null and the GetPatch
        // call throws.
        PatchData patch = (user.Target as Champion).GetPatch();
        apply.AddState(new BerserkerState(game, user.Target, Buff, new ActionPlayer(BuffedAttack, game, user.Target as Champion, patch), ApplyRatio));
    }
}
