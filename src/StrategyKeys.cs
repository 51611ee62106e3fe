/// <summary>
/// 전략 `초기` 조건에 대한 키
/// </summary>
public static class StrategyKeys
{
    /// <summary>
    /// Maps the ultimate timing choice to its localisation key; None uses the shared null key, and
    /// any value not listed gives an empty string.
    /// </summary>
    public static string Applyed(this StrategyUltTiming timing)
    {
        switch(timing)
        {
            case StrategyUltTiming.None:
                return "stadium.strategy.null";
            case StrategyUltTiming.Early:
                return "stadium.strategy.timing.applyed.early";
            case StrategyUltTiming.Late:
                return "stadium.strategy.timing.applyed.late";
        }

        return "";
    }

    /// <summary>
    /// Maps the ultimate combo choice to its key in the same way, with the same empty-string
    /// fallback for unlisted values.
    /// </summary>
    public static string Applyed(this StrategyUltCombo combo)
    {
        switch(combo)
        {
            case StrategyUltCombo.None:
                return "stadium.strategy.null";
            case StrategyUltCombo.Same:
                return "stadium.strategy.combo.applyed.same";
            case StrategyUltCombo.Separate:
                return "stadium.strategy.combo.applyed.separate";
        }

        return "";
    }

    /// <summary>
    /// Maps the ally distance choice to its key, again with None on the shared null key.
    /// </summary>
    public static string Applyed(this StrategyAllyDistance distance)
    {
        switch(distance)
        {
            case StrategyAllyDistance.None:
                return "stadium.strategy.null";
            case StrategyAllyDistance.Near:
                return "stadium.strategy.distance.applyed.near";
            case StrategyAllyDistance.Far:
                return "stadium.strategy.distance.applyed.far";
        }

        return "";
    }
}
