using System.Collections.Generic;

/// <summary>
/// A coward's focus: the nearest enemy other than the most dangerous one (the top dealer), re-picked
/// every 30 frames.
/// </summary>
public class ActionTargetChickenBreaker : ActionTargetBreaker
{
    public ActionTargetChickenBreaker(IRandomInterface rnd) : base(ActionTargetPolicy.Nearest, rnd, 30)
    {
    }

    protected override Targetable Pick(Actionable self, List<Targetable> candidates)
    {
        if (candidates.Count < 2) return candidates[0];
        Targetable danger = candidates.MaxBy(t => t.AttackRank);
        return Pick(ActionTargetPolicy.Nearest, self, candidates.FindAll(t => t != danger));
    }
}
