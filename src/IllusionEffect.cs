/*
 * Spawns an Illusion copy of a champion after a delay, either for the aimed champion or for every
 * champion in range. Only champion-capable users act, and Apply hands each chosen champion to Use
 * together with the user's Champion form. Use posts an effect event at once and gives the target a
 * DelayedApplyState. When the delay ends, that state's callback builds the Illusion from positions
 * read at that moment and adds it to the game.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "Illusion", menuName = "EffectConfig/IllusionEffect")]
public class IllusionEffect : ActionEffect, IRange, IActionEffectOption
{
    public int Duration;
    public int MaxHp;
    public Vector2Int Offset;
    public int Range;
    public int DamageShare;
    public bool CanAttack;
    public int Delay;
    public string Effect;

    public override void Apply(ActionTarget user, ActionTarget target)
    {
        if (!(user.Target is IChampionable champ)) return;
        var user2 = champ.AsChampion;

        if (RangeType != ActionRangeType.Range)
        {
            // Only a champion can be copied.
            if (target.Target is Champion) Use(user2, target.Target);
            return;
        }

        // Range mode collects every live champion and applies the effect only to those that
        // CanUseTo accepts, which requires a Champion within Range.
        var hitList = user.Target.Game.GetAllLiveEntity<Champion>(c => !c.IsDead);
        foreach (var champion in hitList)
        {
            if (CanUseTo(user, new ActionTarget(champion)))
            {
                Use(user2, champion);
            }
        }
    }

    void Use(Champion user, Targetable target)
    {
        var game = user.Game;
        {
            game.AddEvent(new EffectEvent(target.Name, game.Frame, Effect, 0, user.Name, Vector2Int.zero, Vector2Int.zero));
            target.AddState(new DelayedApplyState(Delay, game, false, () =>
             {
                 var pos = Offset;
                 // The horizontal offset is mirrored when the user stands right of the target, so
                 // Offset (3,0) becomes (-3,0).
                 if (user.Position.x > target.Position.x) pos.x = -pos.x;
                 // Positions are read when the delay ends rather than when the effect is applied,
                 // so any movement during Delay is reflected.
                 var originPos = target.Position;
                 // Apply lets only champions through.
                 var owner = target as Champion;
                 var illusion = new Illusion(user, CanAttack, Duration, MaxHp, DamageShare, originPos, pos, owner);
                 game.AddEntity(illusion);
             }));

        }
    }

    public override bool CanUseTo(ActionTarget user, ActionTarget target)
    {
        return base.CanUseTo(user, target) && target.Target is Champion && this.IsInRange(user.Position, target.Target.Position);
    }

    public int GetEffectRange()
    {
        return Range;
    }

    public RangeShape GetRangeShape()
    {
        return RangeShape.Circle;
    }

    protected override float EffectScore(Actionable user, ActionTarget target)
    {
        return 2;
    }
}
