/*
 * Adds a miss chance to AttackEffect. Each Use rolls Range(0, 100) on the game's random source. A
 * roll below MissProb posts MissEffect and deals nothing; otherwise the normal attack runs and
 * HitEffect is posted after it.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "MissableAttack", menuName = "Config/MissableAttackEffect")]
public class MissableAttackEffect : AttackEffect
{
    public int MissProb;
    public string MissEffect;
    public string HitEffect;

    protected override void Use(ActionTarget user, Targetable target)
    {
        var game = user.Target.Game;
        if (user.Target.Game.Random.Range(0, 100) < MissProb)
        {
            game.AddEvent(new EffectEvent(target.Name, game.Frame, MissEffect, -1, Vector2Int.zero));
            return;
        }
        base.Use(user, target);
        game.AddEvent(new EffectEvent(target.Name, game.Frame, HitEffect, -1, Vector2Int.zero));
    }
}
