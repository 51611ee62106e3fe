/*
 * Packet handlers that write into TodayData records held in Store.Global, keyed by player index.
 * Sync packets overwrite one field or group of fields on the record named by packet.ID. Season,
 * day, ban, patch and player-count data always go to record 0. Request packets such as recruiting,
 * crafting and equipment changes use packet.PlayerIndex and hand the work to TodayData methods,
 * and a few of them check indices first.
 */
using System;
using Syvovan.UI;
using TFM;

public static class TodayDataSync
{

    [SubscribePacket]
    public static void OnAddNews(AddNewsPacket packet)
    {
        Store.Global.Get<TodayData>(packet.ID).AddNews(packet.News);
    }

    [SubscribePacket]
    public static void OnRemoveNews(RemoveNewsPacket packet)
    {
        // Only the player index is used; which news entry goes is decided by RemoveNews.
        Store.Global.Get<TodayData>(packet.PlayerIndex).RemoveNews();
    }

    [SubscribePacket]
    public static void OnSyncSponserPacket(SyncSponserPacket packet)
    {
        TodayData data = Store.Global.Get<TodayData>(packet.ID);
        // The packet's list is stored in place of the old sponsor list, along with the season
        // stat.
        data.Sponsers = packet.Sponsers;
        data.NowSeasonStat = packet.NowSeasonStat;
    }

    [SubscribePacket]
    public static void OnSyncSeasonPacket(SyncSeasonPacket packet)
    {
        // Season and day state live only on record 0, whoever the packet concerns.
        TodayData data = Store.Global.Get<TodayData>(0);
        data.Days = packet.Days;
    }

    [SubscribePacket]
    public static void OnSyncDayPacket(SyncDayPacket packet)
    {
        TodayData data = Store.Global.Get<TodayData>(0);
        // Season and Day are copied into the existing Time, so any other members of data.Time keep
        // their values.
        data.Time.Season = packet.Time.Season;
        data.Time.Day = packet.Time.Day;
    }

    [SubscribePacket]
    public static void OnSyncGlobalBanPacket(SyncGlobalBanPacket packet)
    {
        TodayData data = Store.Global.Get<TodayData>(0);
        data.GlobalBan = packet.GlobalBan;
    }

    [SubscribePacket]
    public static void OnSyncStatSumPacket(SyncStatSumPacket packet)
    {
        TodayData data = Store.Global.Get<TodayData>(packet.ID);
        data.StatLevel = packet.StatLevel;
        data.ExpLevel = packet.ExpLevel;
    }

    [SubscribePacket]
    public static void OnSyncDailyActionPacket(SyncDailyActionPacket packet)
    {
        TodayData data = Store.Global.Get<TodayData>(packet.ID);
        // All three daily counters are replaced together from one packet.
        data.RemainActivity = packet.RemainActivity;
        data.RemainSimulation = packet.RemainSimulation;
        data.StreamingCount = packet.StreamingCount;
    }

    [SubscribePacket]
    public static void OnSyncGoldPacket(SyncGoldPacket packet)
    {
        TodayData data = Store.Global.Get<TodayData>(packet.ID);
        // Gold is set to the packet value, not added to.
        data.Gold = packet.Gold;
    }

    [SubscribePacket]
    public static void OnSyncMaterialPacket(SyncMaterialPacket packet)
    {
        TodayData data = Store.Global.Get<TodayData>(packet.ID);
        // Overwrites a single material slot; Index must be a valid index into Materials.
        data.Materials[packet.Index] = packet.Count;
    }

    [SubscribePacket]
    public static void OnSyncRecruitPacket(SyncRecruitPacket packet)
    {
        TodayData data = Store.Global.Get<TodayData>(packet.ID);
        data.Recruits = packet.Recruits;
    }

    [SubscribePacket]
    public static void OnSyncMakingPacket(SyncMakingPacket packet)
    {
        TodayData data = Store.Global.Get<TodayData>(packet.ID);
        data.Makings = packet.Makings;
    }

    [SubscribePacket]
    public static void OnSyncItemPacket(SyncItemPacket packet)
    {
        TodayData data = Store.Global.Get<TodayData>(packet.ID);
        // The item lists and the pending ItemGet list are both replaced from the same packet.
        data.Items = packet.Items;
        data.ItemGet = packet.ItemGet;
    }

    [SubscribePacket]
    public static void OnRecruitPacket(RecruitPacket packet)
    {
        TodayData data = Store.Global.Get<TodayData>(packet.PlayerIndex);
        data.Recruit(packet.Idx);
    }

    [SubscribePacket]
    public static void OnTryRecruitPacket(TryRecruitPacket packet)
    {
        TodayData data = Store.Global.Get<TodayData>(packet.PlayerIndex);
        // An out-of-range index ends the handler before Tab is written.
        if (packet.Idx < 0 || packet.Idx >= data.Recruits.Count)
        {
            return;
        }
        // Tab is set before TryRecruit runs, so that call sees the tab chosen in this packet.
        data.Recruits[packet.Idx].Tab = packet.Tab;
        data.TryRecruit(packet.Idx);
    }

    [SubscribePacket]
    public static void OnRemoveRecruitPacket(RemoveRecruitPacket packet)
    {
        TodayData data = Store.Global.Get<TodayData>(packet.PlayerIndex);
        // Same bounds check as above, so RemoveRecruit only runs for an existing entry.
        if (packet.Idx < 0 || packet.Idx >= data.Recruits.Count)
        {
            return;
        }
        data.RemoveRecruit(packet.Idx);
    }

    [SubscribePacket]
    public static void OnSyncFacilityPacket(SyncFacilityPacket packet)
    {
        TodayData data = Store.Global.Get<TodayData>(packet.ID);
        data.Facility = packet.Facility;
    }

    [SubscribePacket]
    public static void TryUpgradePacket(TryUpgradePacket packet)
    {
        // Here packet.ID names an upgrade in the shared config list, and the upgrade is applied to
        // the sender's index.
        UpgradeConfig up = Store.Global.Config.Upgrades.Find(u => u.ID == packet.ID);
        up.Apply(packet.PlayerIndex);
    }

    [SubscribePacket]
    public static void OnRemoveItemGetPacket(RemoveItemGetPacket packet)
    {
        TodayData data = Store.Global.Get<TodayData>(packet.PlayerIndex);
        data.RemoveItemGet(packet.Type, packet.ID);
    }

    [SubscribePacket]
    public static void OnChangeEquipPacket(ChangeEquipPacket packet)
    {
        TodayData data = Store.Global.Get<TodayData>(packet.PlayerIndex);
        data.ChangeEquip(packet.Type, packet.ID);
    }

    [SubscribePacket]
    public static void OnResetMaterialPacket(ResetMaterialPacket packet)
    {
        TodayData data = Store.Global.Get<TodayData>(packet.PlayerIndex);
        data.ResetMaterial(packet.Slot);
    }

    [SubscribePacket]
    public static void OnSetMakingUsedPacket(SetMakingUsedPacket packet)
    {
        TodayData data = Store.Global.Get<TodayData>(packet.PlayerIndex);
        data.SetMakingUsed(packet.Slot, packet.Type, packet.Used);
    }

    [SubscribePacket]
    public static void OnStartMakingPacket(StartMakingPacket packet)
    {
        TodayData data = Store.Global.Get<TodayData>(packet.PlayerIndex);
        data.StartMaking(packet.Slot);
    }

    [SubscribePacket]
    public static void OnCreateItemPacket(CreateItemPacket packet)
    {
        TodayData data = Store.Global.Get<TodayData>(packet.PlayerIndex);
        data.CreateItem(packet.Slot);
    }

    [SubscribePacket]
    public static void OnRunScrimPacket(RunScrimPacket packet)
    {
        TodayData data = Store.Global.Get<TodayData>(packet.PlayerIndex);
        // Each scrim run uses up one simulation from the sender's daily allowance.
        data.RemainSimulation--;
    }

    [SubscribePacket]
    public static void OnAddScrimStatPacket(AddScrimStatPacket packet)
    {
        // Whatever TeamID the stat carried is replaced with the sender's index before it is
        // stored.
        packet.Stat.TeamID = packet.PlayerIndex;
        Store.Global.Add<ScrimStat>(packet.Stat);
    }

    [SubscribePacket]
    public static void OnSyncPatchData(SyncPatchDataPacket packet)
    {
        // Patch data always goes to the single ChampionPatch at index 0.
        ChampionPatch patch = Store.Global.Get<ChampionPatch>(0);
        patch.ApplyPatch(packet.Data);
    }

    [SubscribePacket]
    public static void OnSyncPatch(SyncPatchPacket packet)
    {
        TodayData data = Store.Global.Get<TodayData>(0);
        data.Patch = packet.Patch;
    }

    [SubscribePacket]
    public static void OnSyncPlayerCount(SyncPlayerCountPacket packet)
    {
        TodayData data = Store.Global.Get<TodayData>(0);
        data.PlayerCount = packet.PlayerCount;
    }

    [SubscribePacket]
    public static void OnRecruitCheck(RecruitCheckPacket packet)
    {
        TodayData data = Store.Global.Get<TodayData>(packet.PlayerIndex);
        // Clears the NeedCheck flag on the recruit entry the player has viewed.
        data.Recruits[packet.Index].NeedCheck = false;
    }

    [SubscribePacket]
    public static void OnSyncSeasonResult(SyncSeasonResultPacket a)
    {
        // The packet body is ignored, and the season result is applied to the local player's
        // record.
        TodayData data = Store.Global.Get<TodayData>(NetworkHandler.PlayerIndex);
        data.SetSeasonResult();
    }

    [SubscribePacket]
    public static void OnSyncDays(SyncDaysPacket packet)
    {
        // Copies into the existing Days array element by element, so its length never changes;
        // e.g. with length 7, packet entries 0 to 6 are copied and any extra entries are ignored.
        for (int i = 0; i < Store.Global.Get<TodayData>(0).Days.Length; i++)
        {
            Store.Global.Get<TodayData>(0).Days[i] = packet.Days[i];
        }
    }
}
