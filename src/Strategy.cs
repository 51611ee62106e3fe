using System;

/// <summary>
/// Team plan used in ban/pick and models.
/// </summary>
[Serializable]
public struct Strategy {
    public StrategyUltTiming Timing; // 앞에 꽂을지 & 뒤에 셋이 동시에 꽂을지
    public StrategyUltCombo Combo; // 한명씩 궁사용 or 둘이 함께 궁사용 or 셋이 함께 궁사용
    public StrategyAllyDistance Distance; // 셋이 다같이 붙어서 싸우거나 적절히 사이좋은 거리로 유지하거나
}

public enum StrategyUltTiming {
    None, Early, Late, Max,
    Null = None,
}

public enum StrategyUltCombo {
    None, Same, Separate, Max,
    Null = None,
}

public enum StrategyAllyDistance {
    None, Near, Far, Max,
    // Null is the unset choice; Front keeps the unit where it is (no ally-distance bias).
    Null = None, Front = None,
}
