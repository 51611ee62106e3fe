/// <summary>
/// Upgrade kinds. GamingHouse entries form the levels that the upgrade popup pages through as tabs,
/// and the other kinds are listed under those levels.
/// </summary>
public enum UpgradeType {
    GamingHouse,
    Training,
    Simulation,
    RecruitLimit,
    RecruitCost,
    RecruitSpeed,
    RecruitTypeScouter,
    RecruitTypeVeteran,
    RecruitTypeRookie,
    RecruitTypeSuperRookie,
    SponserLimit,
    SponserType,
    EquipMake,
    EquipCost,
    EquipSlot,
    EquipSpeed,
    ContractCost,
    Property,
    MaxActivity,
    CategoryNewChamp,
    MaxStrategy,
    StrategyCombo,
    StrategyDistance,
}
