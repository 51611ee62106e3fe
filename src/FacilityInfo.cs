/*
 * Serializable per-team facility limits, costs and feature flags, with starting defaults such as
 * six athletes and three training slots.
 */
using System;

[Serializable]
public class FacilityInfo
{
    public long Upgraded = 1L;
    public int AthleteLimit = 6;
    public int SimulationLimit = 1;
    public int EquipSlotLimit;
    public int EquipSpeed = 10;
    public int EquipCost;
    public int RecruitSpeed;
    public int RecruitCost;
    /// <summary>
    /// Bitmask of usable recruit tabs: bit i enables tab i, so 1 allows only tab 0.
    /// </summary>
    public int RecruitUsable = 1;
    public int RecruitLimit = 1;
    public int SponserLimit = 1;
    public int ContractCost;
    public int TrainingLimit = 3;
    public int MaxActivity = 1;
    public int Property;
    public int MaxStrategy = 1;
    public bool CanUseCategoryNew = false;
    public bool CanUseComboStrategy = false;
    public bool CanUseDistanceStrategy = false;
}
