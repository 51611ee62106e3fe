/*
 * Resolves the target through the possibly reversed target type only to skip a dead one. The
 * UltBerserkerState always goes on the user, built from the inherited Duration, IsPermanent, Buff
 * and Name plus Cut.
 */
using System.Linq;
using UnityEngine;

[CreateAssetMenu(fileName = "UltBerserker", menuName = "AddStatConfig/UltBerserkerEffect")]
public class UltBerserkerEffect : AddStatEffect
{
    public int Cut;

    public override void Apply(ActionTarget user, ActionTarget target)
    {
        var reverse = TargetType;
        if (user.Target.HasState<ReverseTargetState>())
            reverse = reverse.Reverse();
        var targetTarget = reverse == ActionTargetType.Self ? user.Target : target.Target;

        if (targetTarget.IsDead) return;
        user.Target.AddState(new UltBerserkerState(user.Target.Game, user.Target, Duration, IsPermanent, Buff, Name, Cut));
    }
}
