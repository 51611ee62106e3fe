/*
 * Spawns an EffectField entity at target.Position, giving it the timing values, the caster and the
 * three effect lists, and announces it with a SpawnEvent. As a circular IRange, it adds a distance
 * check to CanUseTo. GetOnHitEffect merges all three lists, so scoring sees every nested effect.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(fileName = "FieldEffect", menuName = "Config/FieldEffect")]
public class FieldEffect : ActionEffect, IOnHit, IActionEffectOption, IRange
{
    public string Name;
    public int Duration;
    public int Period;
    public int AfterDead;
    public int Range;
    public bool UseSelfPos;                         // 현재 사용자의 위치에 설치할지 여부.
                                                    // false인 경우는 TargetType = Pos + Battle 이벤트(유닛)에 맞춰서 좌표 조정

    public List<ActionEffect> EnterEffects;
    public List<ActionEffect> Effects;
    public List<ActionEffect> EndEffects;

    public override void Apply(ActionTarget user, ActionTarget target)
    {
        // The user is passed as a Champion, so for any other type the field gets null as its
        // caster.
        EffectField effect = new EffectField(Name, Duration, Period, AfterDead, UseSelfPos, target.Position, user.Target as Champion, Effects, EnterEffects, EndEffects);
        Game game = user.Target.Game;

        game.AddEntity(effect);
        game.AddEvent(new SpawnEvent(effect.Name, game.Frame, target.Position));
    }

    public int GetEffectRange()
    {
        return Range;
    }

    public override bool CanUseTo(ActionTarget user, ActionTarget target)
    {
        // The check measures from user.Position to the target's own position. With Range 5, a
        // squared distance of 25 passes and 26 fails.
        return base.CanUseTo(user, target) && this.IsInRange(user.Position, target.Target.Position);
    }

    public List<ActionEffect> GetOnHitEffect()
    {
        // Builds a new list, so AddRange never changes the configured Effects list.
        var arr = new List<ActionEffect>(Effects);
        arr.AddRange(EnterEffects);
        arr.AddRange(EndEffects);
        return arr;
    }

    public RangeShape GetRangeShape()
    {
        return RangeShape.Circle;
    }
}
