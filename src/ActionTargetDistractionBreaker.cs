using System.Collections.Generic;

/// <summary>
/// A distracted focus: the nearest enemy, but one pick in three is a random enemy instead, and it
/// looks again every 60 frames.
/// </summary>
public class ActionTargetDistractionBreaker : ActionTargetBreaker
{
    public ActionTargetDistractionBreaker(IRandomInterface rnd) : base(ActionTargetPolicy.Nearest, rnd, 60)
    {
    }

    protected override Targetable Pick(Actionable self, List<Targetable> candidates)
    {
        if (Random.Range(0, 3) == 0) return Pick(ActionTargetPolicy.Random, self, candidates);
        return Pick(ActionTargetPolicy.Nearest, self, candidates);
    }
}
