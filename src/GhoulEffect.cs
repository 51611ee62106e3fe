/*
 * Summons a Ghoul at the user's position plus Offset and adds it to the game. Its stats are fixed
 * values plus shares of the user's stats.
 */
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(fileName = "Ghoul", menuName = "Config/GhoulEffect")]
public class GhoulEffect : ActionEffect
{
    public int Hp;
    public int Attack;
    public int Defence;
    public float AttackCoef;
    public float HpCoef;
    public Vector2Int Offset;
    public List<ActionBase> Actions;

    public override void Apply(ActionTarget user, ActionTarget Target)
    {
        var position = user.Target.Position + Offset;
        var gAttack = (int)(user.Target.Attack * AttackCoef);
        // The Ghoul's HP scales from the user's Defence, not from its HP. For example, Defence 50,
        // HpCoef 2 and Hp 100 give 200.
        var gHp = (int)(user.Target.Defence * HpCoef);

        // The user is passed as the Ghoul's owner through an as-cast to Champion, so a
        // non-champion user yields a null owner.
        var entity = new Ghoul(user.Target as Champion, position, Hp + gHp, Attack + gAttack, Defence, Actions);
        user.Target.Game.AddEntity(entity);
    }

    protected override float EffectScore(Actionable user, ActionTarget target)
    {
        return 2;
    }
}
