/*
 * Serializable packet classes that pair with the TodayDataSync handlers. A field named ID holds
 * the target player index on sync packets. On TryUpgradePacket it names an upgrade instead, and on
 * RemoveItemGetPacket and ChangeEquipPacket it is paired with Type. Request packets declare no
 * player field; handlers read the inherited PlayerIndex.
 */
using System;
using System.Collections.Generic;
using TFM;

[Serializable]
public class RemoveNewsPacket : TFMPacket { }

[Serializable]
public class AddNewsPacket : TFMPacket
{
    public int ID;
    public News News;
}

[Serializable]
public class SyncSponserPacket : TFMPacket
{
    public int ID;
    public List<Sponser> Sponsers;
    public ConditionStat NowSeasonStat;
}

[Serializable]
public class SyncSeasonPacket : TFMPacket
{
    /// <summary>
    /// Replaces the shared Days array outright, unlike SyncDaysPacket, whose values are copied into
    /// the existing array.
    /// </summary>
    public int[] Days;
}

[Serializable]
public class SyncDayPacket : TFMPacket
{
    /// <summary>
    /// The handler reads only Season and Day from this value.
    /// </summary>
    public SeasonTime Time;
}

[Serializable]
public class SyncGlobalBanPacket : TFMPacket
{
    public string GlobalBan;
}

[Serializable]
public class SyncStatSumPacket : TFMPacket
{
    public int ID;
    public int StatLevel;
    public int ExpLevel;
}

[Serializable]
public class SyncDailyActionPacket : TFMPacket
{
    public int ID;
    public int RemainSimulation;
    public int RemainActivity;
    public int StreamingCount;

}

[Serializable]
public class SyncGoldPacket : TFMPacket
{
    public int ID;
    public int Gold;
}

[Serializable]
public class SyncMaterialPacket : TFMPacket
{
    public int ID;
    /// <summary>
    /// Slot in Materials that is overwritten with Count.
    /// </summary>
    public int Index;
    public int Count;
}

[Serializable]
public class SyncRecruitPacket : TFMPacket
{
    public int ID;
    public List<RecruitInfo> Recruits;
}

[Serializable]
public class TryRecruitPacket : TFMPacket
{
    public int Idx;
    public int Tab;
}

[Serializable]
public class RemoveRecruitPacket : TFMPacket
{
    public int Idx;
}

[Serializable]
public class RecruitPacket : TFMPacket
{
    public int Idx;
}

[Serializable]
public class SyncMakingPacket : TFMPacket
{
    public int ID;
    public List<ItemMaking> Makings;
}

[Serializable]
public class SyncItemPacket : TFMPacket
{
    public int ID;
    public List<int>[] Items;
    /// <summary>
    /// Two-int tuples stored as the record's pending ItemGet entries.
    /// </summary>
    public List<(int, int)> ItemGet;
}

[Serializable]
public class TryUpgradePacket : TFMPacket
{
    /// <summary>
    /// Upgrade config ID, not a player index.
    /// </summary>
    public int ID;
}

[Serializable]
public class SyncFacilityPacket : TFMPacket
{
    public int ID;
    public FacilityInfo Facility;
}

[Serializable]
public class RemoveItemGetPacket : TFMPacket
{
    /// <summary>
    /// Type and ID are passed unchanged to TodayData.RemoveItemGet.
    /// </summary>
    public int Type;
    public int ID;
}

[Serializable]
public class ChangeEquipPacket : TFMPacket
{
    public int Type;
    public int ID;
}
[Serializable]
public class RecruitCheckPacket : TFMPacket
{
    public int Index;
}
[Serializable]
public class ResetMaterialPacket : TFMPacket
{
    public int Slot;
}
[Serializable]
public class SetMakingUsedPacket : TFMPacket
{
    public int Slot;
    public int Type;
    public int Used;
}
[Serializable]
public class StartMakingPacket : TFMPacket
{
    public int Slot;
}
[Serializable]
public class CreateItemPacket : TFMPacket
{
    public int Slot;
}
[Serializable]
public class RunScrimPacket : TFMPacket { }
[Serializable]
public class AddScrimStatPacket : TFMPacket
{
    /// <summary>
    /// The handler replaces TeamID inside Stat with the sender's index.
    /// </summary>
    public ScrimStat Stat;
}
[Serializable]
public class SyncPatchDataPacket : TFMPacket
{
    public PatchData Data;
}

[Serializable]
public class SyncPatchPacket : TFMPacket
{
    public int Patch;
}
[Serializable]
public class SyncPlayerCountPacket : TFMPacket
{
    public int PlayerCount;
}
/// <summary>
/// Empty; receiving it alone triggers SetSeasonResult for the local player.
/// </summary>
[Serializable]
public class SyncSeasonResultPacket : TFMPacket { }
[Serializable]
public class SyncDaysPacket : TFMPacket
{
    /// <summary>
    /// Values are copied into the existing Days array, up to its current length.
    /// </summary>
    public int[] Days;
}
