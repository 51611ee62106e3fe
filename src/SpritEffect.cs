/*
 * Summons a Sprit entity beside the target, handing it Effect, AttackSpeed, Duration and the
 * LiveWithCaster flag, and reports its spawn. CanUseTo requires the target to be near the user and
 * at least one living enemy to be within Effect's own range of the target.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "Sprit", menuName = "Config/SpritEffect")]
public class SpritEffect : ActionEffect
{
    public string Name;
    public int Duration;
    public int AttackSpeed;
    public int SpawnRange;
    public ActionEffect Effect;
    public bool LiveWithCaster;
    public string AttackAudio;

    public override void Apply(ActionTarget user, ActionTarget target)
    {
        // Uses a fixed spawn offset: a target at (10,10) gets the Sprit at (14,6).
        var offset = new Vector2Int(4, -4);
        var pos = target.Target.Position + offset;
        var sprit = new Sprit(Name, AttackAudio, Duration, LiveWithCaster, AttackSpeed, pos, user.Target, Effect);
        var game = user.Target.Game;
        game.AddEntity(sprit);
        game.AddEvent(new SpawnEvent(sprit.Name, game.Frame, pos));
    }

    bool IsInEffectRange(ActionTarget user, ActionTarget target)
    {
        // Effect must implement IRange; otherwise this cast throws.
        var range = (IRange)Effect;
        foreach (var e in user.Target.Enemies)
        {
            if (!e.IsDead && range.IsInRange(target.Position, e.Position))
                return true;
        }
        return false;
    }

    public override bool CanUseTo(ActionTarget user, ActionTarget target)
    {
        if (user.Target.Distance(target.Target) > SpawnRange * SpawnRange)
            return false;
        return base.CanUseTo(user, target) && IsInEffectRange(user, target);
    }

    protected override float EffectScore(Actionable user, ActionTarget target)
    {
        return 2;
    }
}
