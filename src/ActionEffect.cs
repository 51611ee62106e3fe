/*
 * Base asset for configured action effects, which change targets by overriding Apply. Score gives
 * the AI a value by adding this effect's EffectScore to the Score of every nested on-hit effect.
 * UltScore counts the living entities the effect could reach. Container effects (field, time,
 * channel, runner) take the highest count among their nested effects, while ignored effects and
 * move effects give 0. Both UltScore and CanUseTo reverse TargetType when the acting unit holds
 * ReverseTargetState.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class ActionEffect : ScriptableObject
{
    public ActionTargetType TargetType;             // 대상 종류.
    public ActionRangeType RangeType;               // 대상 수 종류.
    public int ApplyFrame;                          // 적용 프레임.
    public bool MustApply;                          // 다른 스킬이랑 겹쳐도 무조건 사용.
    public bool CanIgnore;                          // 매직볼 스킬만 켜지며 AI가 만든 강제 의사 결정일 때 무시 여부.
    public bool IgnoreOnUlt;                        // 궁극기 점수 계산에서 무시 여부.

    /// <summary>
    /// The base does nothing; each effect that changes game state supplies its own Apply.
    /// </summary>
    public virtual void Apply(ActionTarget user, ActionTarget Target)
    {

    }

    /// <summary>
    /// Starts at 0 and keeps the largest nested UltScore, so an empty list gives 0.
    /// </summary>
    int MaxUltScore(List<ActionEffect> effects, Actionable user, ActionTarget target)
    {
        int value = 0;
        foreach (ActionEffect effect in effects)
        {
            value = Mathf.Max(value, effect.UltScore(user, target));
        }
        return value;
    }

    public int UltScore(Actionable user, ActionTarget target)
    {
        if (IgnoreOnUlt)
        {
            return 0;
        }

        if (this is MoveEffect)
        {
            return 0;
        }

        FieldEffect fieldEffect;
        if ((fieldEffect = this as FieldEffect) != null)
        {
            return MaxUltScore(fieldEffect.GetOnHitEffect(), user, target);
        }
        TimeEffect timeEffect;
        if ((timeEffect = this as TimeEffect) != null)
        {
            return MaxUltScore(timeEffect.GetOnHitEffect(), user, target);
        }
        ChannelEffect channelEffect;
        if ((channelEffect = this as ChannelEffect) != null)
        {
            return MaxUltScore(channelEffect.GetOnHitEffect(), user, target);
        }
        RunnerEffect runnerEffect;
        if ((runnerEffect = this as RunnerEffect) != null)
        {
            return MaxUltScore(runnerEffect.GetOnHitEffect(), user, target);
        }

        // Effects without IRange use 10000 as their reach. Ranged effects use their range less 20,
        // so a range of 120 gives 100. The final check compares c.Distance(user) with the square
        // of this value.
        int maxDist = 10000;
        IRange range;
        if ((range = this as IRange) != null)
        {
            maxDist = range.GetEffectRange() - 20;
        }
        ActionTargetType targetType = TargetType;
        // Reverses the type the same way CanUseTo does, so the count follows the same inverted
        // target type.
        if (user.HasState<ReverseTargetState>())
        {
            targetType = targetType.Reverse();
        }

        return user.Game.GetAllLiveEntity<Targetable>((Targetable c) =>
        {
            if (c.IsDead)
            {
                return false;
            }

            if (targetType == ActionTargetType.Self && c != user)
            {
                return false;
            }

            // Both ally kinds exclude the user here, so the user is counted only under Self.
            if (targetType == ActionTargetType.AllyWithSelf || targetType == ActionTargetType.Ally)
            {
                if (c.Team != user.Team || c == user)
                {
                    return false;
                }
            }

            if (targetType == ActionTargetType.Enemy && c.Team == user.Team)
            {
                return false;
            }

            // Line attacks ignore maxDist and ask their own CanUseTo, with the candidate placed at
            // target.Position.
            if (this is AttackEffect attackEffect && attackEffect.RangeType == ActionRangeType.Line)
            {
                return attackEffect.CanUseTo(new ActionTarget(user), new ActionTarget(c, target.Position));
            }
            return c.Distance(user) <= maxDist * maxDist;
        }).Count;
    }

    /// <summary>
    /// Sums recursively. For example, a ChannelEffect whose two nested effects each score 2 returns
    /// 2 + 2 + its own 0 = 4.
    /// </summary>
    public float Score(Actionable user, ActionTarget target)
    {
        float score = 0f;
        IOnHit onHit;
        if ((onHit = this as IOnHit) != null)
        {
            foreach (ActionEffect effect in onHit.GetOnHitEffect())
            {
                score += effect.Score(user, target);
            }
        }
        score += EffectScore(user, target);
        return score;
    }

    /// <summary>
    /// The default of 0 means an effect adds nothing to Score unless it overrides this.
    /// </summary>
    protected virtual float EffectScore(Actionable user, ActionTarget target)
    {
        return 0;
    }

    /// <summary>
    /// After the optional reversal, Self always passes and Pos always fails, because Pos aims at a
    /// coordinate rather than a unit. Every other type goes to CanTarget with the acting unit and
    /// the candidate.
    /// </summary>
    public virtual bool CanUseTo(ActionTarget user, ActionTarget target)
    {
        ActionTargetType targetType = TargetType;
        if(user.Target.HasState<ReverseTargetState>()) {
            targetType = TargetType.Reverse();
        }
        if (targetType == ActionTargetType.Self)
        {
            return true;
        }

        if (targetType == ActionTargetType.Pos)
        {
            return false;
        }
        return targetType.CanTarget(user.Target, target.Target);
    }
}
