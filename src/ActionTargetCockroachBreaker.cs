using System.Collections.Generic;

/// <summary>
/// Nearest enemy while healthy; at 30 % Hp or less it runs for the farthest one, re-picked every
/// 30 frames.
/// </summary>
public class ActionTargetCockroachBreaker : ActionTargetBreaker
{
    public ActionTargetCockroachBreaker(IRandomInterface rnd) : base(ActionTargetPolicy.Nearest, rnd, 30)
    {
    }

    protected override Targetable Pick(Actionable self, List<Targetable> candidates)
    {
        bool low = self.Hp * 10 <= self.MaxHp * 3;
        return Pick(low ? ActionTargetPolicy.Farthest : ActionTargetPolicy.Nearest, self, candidates);
    }
}
