/*
 * Gives the user a VampireState that holds an ActionPlayer for UltAttack, built with the user's
 * patch, together with BatMoveSpeed, the Heal effect and HealPeriod. The user is cast to Champion.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "Vampire", menuName = "AddStatConfig/VampireEffect")]
public class VampireEffect : ActionEffect
{
    public int HealPeriod;
    public int BatMoveSpeed;
    public HealEffect Heal;
    public Action UltAttack;

    public override void Apply(ActionTarget user, ActionTarget target)
    {
        var user2 = user.Target as Champion;
        var patch = user2.GetPatch();
        var action = new ActionPlayer(UltAttack, user.Target.Game, user2, patch);
        user.Target.AddState(new VampireState(user2, action,BatMoveSpeed, Heal, HealPeriod));
    }
}
