using System.Collections.Generic;

/// <summary>
/// Picks the enemy a unit focuses by a policy and keeps it for KeepFrame frames while it can still
/// be targeted.
/// </summary>
public class ActionTargetBreaker
{
    protected readonly ActionTargetPolicy Policy;
    protected readonly IRandomInterface Random;
    protected readonly int KeepFrame;
    protected Targetable Current;
    protected int PickFrame;

    public ActionTargetBreaker(ActionTargetPolicy policy, IRandomInterface rnd, int keepFrame)
    {
        Policy = policy;
        Random = rnd;
        KeepFrame = keepFrame;
    }

    /// <summary>
    /// The focus among candidates (live, targetable enemies), or null when there is none.
    /// </summary>
    public Targetable Select(Actionable self, List<Targetable> candidates)
    {
        if (candidates.Count == 0) return null;
        if (Current != null && candidates.Contains(Current) && self.Game.Frame - PickFrame < KeepFrame) return Current;
        Current = Pick(self, candidates);
        PickFrame = self.Game.Frame;
        return Current;
    }

    protected virtual Targetable Pick(Actionable self, List<Targetable> candidates)
    {
        return Pick(Policy, self, candidates);
    }

    protected Targetable Pick(ActionTargetPolicy policy, Actionable self, List<Targetable> candidates)
    {
        switch (policy)
        {
            case ActionTargetPolicy.Attacked:
                // The enemy that was hit last by anyone's action, so the team gangs up on it.
                return candidates.MaxBy(t => (long)t.LastActionAttackedFrame * 100000000L - t.Distance(self));
            case ActionTargetPolicy.UsedHP:
                return candidates.MaxBy(t => t.MaxHp - t.Hp);
            case ActionTargetPolicy.UsedHPAround:
                return candidates.MaxBy(t => UsedHpAround(t, candidates));
            case ActionTargetPolicy.Random:
                return candidates.RandomSelect(Random);
            case ActionTargetPolicy.LiveLong:
                return candidates.MaxBy(t => t.LiveTime);
            case ActionTargetPolicy.MinHP:
                return candidates.MinBy(t => t.Hp);
            case ActionTargetPolicy.HPRank:
                return candidates.MaxBy(t => t.HpRank);
            case ActionTargetPolicy.AttackRank:
                return candidates.MaxBy(t => t.AttackRank);
            case ActionTargetPolicy.Farthest:
                return candidates.MaxBy(t => t.Distance(self));
            case ActionTargetPolicy.MaxHP:
                return candidates.MaxBy(t => t.Hp);
            case ActionTargetPolicy.MinTank:
                return candidates.MinBy(t => Formula.DefencePoint(t.Hp, t.Defence));
            default:
                return candidates.MinBy(t => t.Distance(self));
        }
    }

    /// <summary>
    /// Missing Hp of the target and of the candidates within four unit radii of it.
    /// </summary>
    static int UsedHpAround(Targetable target, List<Targetable> candidates)
    {
        int range = target.Game.Config.Setting.Radius * 4;
        int sum = 0;
        foreach (Targetable t in candidates)
        {
            if (t.Distance(target) <= range * range) sum += t.MaxHp - t.Hp;
        }
        return sum;
    }
}
