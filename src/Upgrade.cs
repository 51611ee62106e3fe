/*
 * Applies facility upgrades. Each UpgradeConfig asset carries an ID bit, a type, a cost and
 * prerequisite configs. Apply checks the prerequisites, gold and the done bit before charging gold
 * and calling the UpgradeType extension. That extension marks the bit in the player's
 * Facility.Upgraded mask and raises the matching facility value. Both steps read the day's
 * TodayData by player index, and a client then also sends the upgrade ID to the server. ToType
 * maps each type to its localization key.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public static class UpgradeTypeExt
{
    /// <summary>
    /// Any type without a case gets an empty string.
    /// </summary>
    public static string ToType(this UpgradeType type)
    {
        switch (type)
        {
            case UpgradeType.GamingHouse: return "upgrade.type.gaming_house";
            case UpgradeType.Training: return "upgrade.type.training";
            case UpgradeType.Simulation: return "upgrade.type.simulation";
            case UpgradeType.RecruitLimit: return "upgrade.type.recruit_limit";
            case UpgradeType.RecruitCost: return "upgrade.type.recruit_cost";
            case UpgradeType.RecruitSpeed: return "upgrade.type.recruit_speed";
            case UpgradeType.RecruitTypeScouter: return "upgrade.type.recruit_type_scouter";
            case UpgradeType.RecruitTypeVeteran: return "upgrade.type.recruit_type_veteran";
            case UpgradeType.RecruitTypeRookie: return "upgrade.type.recruit_type_rookie";
            case UpgradeType.RecruitTypeSuperRookie: return "upgrade.type.recruit_type_super_rookie";
            case UpgradeType.SponserLimit: return "upgrade.type.sponser_limit";
            case UpgradeType.SponserType: return "upgrade.type.sponser_type";
            case UpgradeType.EquipMake: return "upgrade.type.equip_make";
            case UpgradeType.EquipCost: return "upgrade.type.equip_cost";
            case UpgradeType.EquipSlot: return "upgrade.type.equip_slot";
            case UpgradeType.EquipSpeed: return "upgrade.type.equip_speed";
            case UpgradeType.ContractCost: return "upgrade.type.contract_cost";
            case UpgradeType.Property: return "upgrade.type.property";
            case UpgradeType.CategoryNewChamp: return "upgrade.type.training_category";
            case UpgradeType.MaxActivity: return "upgrade.type.activity_count";
            case UpgradeType.MaxStrategy: return "upgrade.type.strategy_count";
            case UpgradeType.StrategyCombo: return "upgrade.type.strategy_combo";
            case UpgradeType.StrategyDistance: return "upgrade.type.strategy_distance";
            default: return "";
        }
    }

    /// <summary>
    /// id selects a bit in the 64-bit Upgraded mask, so it must stay between 0 and 63. C# masks a
    /// long shift count to six bits, so id 64 would share bit 0.
    /// </summary>
    public static void Upgrade(this UpgradeType type, int index, int id)
    {
        var facility = Store.Global.Get<TodayData>(index).Facility;

        // An already set bit makes a repeat call do nothing, so each ID is applied at most once.
        if ((facility.Upgraded & (1L << id)) != 0)
            return;
        facility.Upgraded |= (1L << id);

        switch (type)
        {
            // Cases that end in return leave before the sync broadcast at the bottom; only cases
            // that end in break, plus types with no case, reach it.
            case UpgradeType.GamingHouse:
                facility.AthleteLimit += 2;
                return;
            case UpgradeType.Training:
                facility.TrainingLimit += 1;
                return;
            case UpgradeType.Simulation:
                // The day's remaining count rises with the limit so the extra simulation is usable
                // right away.
                Store.Global.Get<TodayData>(index).RemainSimulation++;
                facility.SimulationLimit += 1;
                return;
            case UpgradeType.RecruitLimit:
                facility.RecruitLimit += 1;
                return;
            case UpgradeType.RecruitCost:
                // RecruitConfig reads RecruitCost as a percent discount on recruit cost and
                // salary.
                facility.RecruitCost += 10;
                return;
            case UpgradeType.RecruitSpeed:
                facility.RecruitSpeed += 1;
                return;
            case UpgradeType.RecruitTypeScouter:
                facility.RecruitUsable |= AthleteType.Scouter;
                return;
            case UpgradeType.RecruitTypeVeteran:
                facility.RecruitUsable |= AthleteType.Veteran;
                return;
            case UpgradeType.RecruitTypeRookie:
                facility.RecruitUsable |= AthleteType.Rookie;
                return;
            case UpgradeType.RecruitTypeSuperRookie:
                facility.RecruitUsable |= AthleteType.SuperRookie;
                return;
            case UpgradeType.SponserLimit:
                facility.SponserLimit += 1;
                return;
            case UpgradeType.EquipMake:
            case UpgradeType.EquipSlot:
                // The slot at the old limit is the first newly unlocked one: limit 2 marks
                // Makings[2] as waiting and the limit becomes 3. Makings must already hold that
                // index.
                Store.Global.Get<TodayData>(index).Makings[facility.EquipSlotLimit].State = MakingState.Wait;
                facility.EquipSlotLimit += 1;
                break;
            case UpgradeType.EquipSpeed:
                // Speed steps by 5 except for a single jump of 10 from exactly 20, giving 15, 20,
                // 30, 35.
                if (facility.EquipSpeed == 20)
                    facility.EquipSpeed += 10;
                else
                    facility.EquipSpeed += 5;
                break;
            case UpgradeType.EquipCost:
                facility.EquipCost += 1;
                break;
            case UpgradeType.ContractCost:
                facility.ContractCost += 10;
                break;
            case UpgradeType.Property:
                facility.Property += 10;
                break;
            case UpgradeType.CategoryNewChamp:
                facility.CanUseCategoryNew = true;
                break;
            case UpgradeType.MaxActivity:
                facility.MaxActivity += 1;
                // As with Simulation, the day's remaining activities grow with the maximum.
                Store.Global.Get<TodayData>(index).RemainActivity += 1;
                break;
            case UpgradeType.MaxStrategy:
                facility.MaxStrategy += 1;
                break;
            case UpgradeType.StrategyCombo:
                facility.CanUseComboStrategy = true;
                break;
            case UpgradeType.StrategyDistance:
                facility.CanUseDistanceStrategy = true;
                break;
        }
        // Sends this player index's changed facility to clients.
        NetworkHandler.Instance.BroadcastToClient(new SyncFacilityPacket { ID = index, Facility = facility }, false);
    }
}

[CreateAssetMenu(fileName = "UpgradeConfig", menuName = "DataConfig/UpgradeConfig")]
public class UpgradeConfig : ScriptableObject
{
    public int ID;
    public Sprite Icon;
    public UpgradeType Type;
    public int Level;
    public int Cost;
    public List<UpgradeConfig> Pre;

    /// <summary>
    /// True when every prerequisite's bit is set; an empty Pre always passes.
    /// </summary>
    public bool OkPre(int index)
    {
        var flag = Store.Global.Get<TodayData>(index).Facility.Upgraded;
        foreach (var p in Pre)
        {
            if ((flag & (1L << p.ID)) == 0)
                return false;
        }
        return true;
    }

    public bool IsDone(int index)
    {
        return (Store.Global.Get<TodayData>(index).Facility.Upgraded & (1L << ID)) != 0;
    }

    /// <summary>
    /// Any failed check returns silently, with no gold spent.
    /// </summary>
    public void Apply(int index)
    {
        if (!OkPre(index))
            return;
        if (Store.Global.Get<TodayData>(index).Gold < Cost)
            return;
        if (IsDone(index))
            return;

        // Gold is taken before the upgrade runs; Upgrade itself checks the bit again and does
        // nothing if it is set.
        Store.Global.Get<TodayData>(index).AddGold(-Cost);
        Type.Upgrade(index, ID);

        // A client applies the upgrade locally first and then sends its ID to the server.
        if (NetworkHandler.Instance.State == NetworkConnectState.Client)
            NetworkHandler.Instance.SendToServer(new TryUpgradePacket { ID = ID });
    }
}
