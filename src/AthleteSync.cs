/*
 * Applies incoming packets to athletes held in the global Store. Each handler marked
 * SubscribePacket looks the athlete up by the packet's ID, then overwrites one field or calls one
 * method on it. When no athlete is stored under that ID, the handler returns and does nothing.
 * Handlers that act on a request (fire, rename, training points, reset, champion category, check)
 * also require the athlete's team ID to equal the packet's PlayerIndex. The sync handlers apply
 * their values without that check. Renaming is the only handler that sends anything: it broadcasts
 * a SyncNamePacket, which OnSyncName applies through the same I18n table.
 */
using System.Linq;

public static class AthleteSync
{
    [SubscribePacket]
    public static void OnSyncAthleteAgePacket(SyncAthleteAgePacket packet)
    {
        // This first lookup only guards against an unknown ID; the same pattern repeats in every
        // sync handler below.
        if (Store.Global.Get<Athlete>(packet.ID) == null)
            return;
        Store.Global.Get<Athlete>(packet.ID).Age = packet.Age;
    }

    [SubscribePacket]
    public static void OnSyncStatHistoryPacket(SyncStatHistoryPacket packet)
    {
        if (Store.Global.Get<Athlete>(packet.ID) == null)
            return;
        // StatHistory is appended to, not replaced, so each packet adds one entry and a repeated
        // packet adds it again.
        Store.Global.Get<Athlete>(packet.ID).StatHistory.Add(packet.History);
    }

    [SubscribePacket]
    public static void OnSyncConditionPacket(SyncConditionPacket packet)
    {
        if (Store.Global.Get<Athlete>(packet.ID) == null)
            return;
        Store.Global.Get<Athlete>(packet.ID).Condition = packet.Condition;
    }

    [SubscribePacket]
    public static void OnSyncAthleteStatPacket(SyncAthleteStatPacket packet)
    {
        if (Store.Global.Get<Athlete>(packet.ID) == null)
            return;
        Store.Global.Get<Athlete>(packet.ID).ResetStat(packet.Stat);
    }

    [SubscribePacket]
    public static void OnSyncAthleteTrainingPacket(SyncAthleteTrainingPacket packet)
    {
        if (Store.Global.Get<Athlete>(packet.ID) == null)
            return;
        Store.Global.Get<Athlete>(packet.ID).Training = packet.Training;
    }

    [SubscribePacket]
    public static void OnSyncAthleteBelongPacket(SyncAthleteBelongPacket packet)
    {
        if (Store.Global.Get<Athlete>(packet.ID) == null)
            return;
        Store.Global.Get<Athlete>(packet.ID).Belong = packet.Belong;
    }

    [SubscribePacket]
    public static void OnSyncAthleteFan(SyncAthleteFanPacket packet)
    {
        if (Store.Global.Get<Athlete>(packet.ID) == null)
            return;
        Store.Global.Get<Athlete>(packet.ID).Fan = packet.Fan;
    }

    [SubscribePacket]
    public static void OnAthleteFirePacket(AthleteFirePacket packet)
    {
        Athlete athlete = Store.Global.Get<Athlete>(packet.ID);
        // When the athlete has no team, athlete?.Team?.ID is null and never equals PlayerIndex, so
        // a teamless athlete is refused.
        if (athlete == null || athlete?.Team?.ID != packet.PlayerIndex)
            return;

        // TodayData is kept at store ID 0 and each team at its player's index.
        TodayData data = Store.Global.Get<TodayData>(0);
        TeamInfo team = Store.Global.Get<TeamInfo>(packet.PlayerIndex);

        int needCount = data.PlayerCount;
        int firstTeamCount = team.Athletes.Count(a => a.Belong == AthleteBelong.FirstTeam);

        int teamCount = team.Athletes.Count;

        // Outside playoff days, firing is refused when the roster holds exactly PlayerCount
        // athletes, or when the first team holds exactly PlayerCount and this athlete is in it.
        // For example, with PlayerCount 5, seven athletes and five in the first team, firing a
        // first-team athlete is refused but firing a bench athlete goes ahead. When TodayType has
        // the PlayOff flag, none of these counts are checked.
        if ((data.TodayType & TodayTypes.PlayOff) == 0
            && (teamCount == needCount || (firstTeamCount == needCount && athlete.Belong == AthleteBelong.FirstTeam)))
            return;

        Store.Global.Get<TeamInfo>(packet.PlayerIndex).RemoveAthlete(athlete);
    }

    [SubscribePacket]
    public static void OnChangeNamePacket(ChangeNamePacket packet)
    {
        Athlete athlete = Store.Global.Get<Athlete>(packet.ID);
        if (athlete == null || athlete?.Team?.ID != packet.PlayerIndex)
            return;

        // Names under two characters are dropped; longer ones pass through LimitText with a limit
        // of 16.
        if (packet.Name.Length < 2)
            return;

        string name = TextInputLengthLimiter.LimitText(packet.Name, 16);

        // The rename is made in the I18n table, keyed by the athlete's current Name; no field on
        // the athlete is assigned here.
        I18n.Info.Table.ChangeName(athlete.Name, name);

        // Other peers learn the new name through SyncNamePacket, which is handled by OnSyncName
        // below.
        NetworkHandler.Instance.BroadcastToClient(new SyncNamePacket() { ID = packet.ID, Name = name }, false);
    }

    [SubscribePacket]
    public static void OnChangeTrainingPointPacket(ChangeTrainingPointPacket packet)
    {
        Athlete athlete = Store.Global.Get<Athlete>(packet.ID);
        if (athlete == null || athlete?.Team?.ID != packet.PlayerIndex)
            return;

        // IsPlus picks the direction, and Data is passed through as an unchanged string.
        if (packet.IsPlus)
        {
            athlete.PlusPoint(packet.Data);
        }
        else
        {
            athlete.MinusPoint(packet.Data);
        }
    }

    [SubscribePacket]
    public static void OnAddAthletePacket(AddAthletePacket packet)
    {
        // The received athlete is stored under the packet's ID with no ownership or null check.
        Store.Global.Set(packet.ID, packet.Athlete);
    }

    [SubscribePacket]
    public static void OnRemoveAthletePacket(RemoveAthletePacket packet)
    {
        Athlete athlete = Store.Global.Get<Athlete>(packet.ID);
        if (athlete == null)
            return;

        // Only Team is cleared, so the athlete stays in the store and can still be found by its
        // ID.
        athlete.Team = null;
    }

    [SubscribePacket]
    public static void OnSyncAthleteSalary(SyncAthleteSalaryPacket packet)
    {
        Athlete athlete = Store.Global.Get<Athlete>(packet.ID);
        if (athlete == null)
            return;

        athlete.Salary = packet.Salary;
    }

    [SubscribePacket]
    public static void OnSyncAthletePlayerResult(SyncAthletePlayerResultPacket packet)
    {
        Athlete athlete = Store.Global.Get<Athlete>(packet.Data.ID);
        if (athlete == null)
            return;

        // A fresh PlayerResult replaces the old one; packet.Data.ID is used only for the lookup,
        // and Athlete is left unset.
        athlete.Result = new PlayerResult()
        {
            Deal = packet.Data.Deal,
            Heal = packet.Data.Heal,
            Tank = packet.Data.Tank,
            Kill = packet.Data.Kill,
            Assist = packet.Data.Assist,
            Death = packet.Data.Death,
            Set = packet.Data.Set
        };
    }

    [SubscribePacket]
    public static void OnSyncAthleteProperty(SyncAthletePropertyPacket packet)
    {
        Athlete athlete = Store.Global.Get<Athlete>(packet.ID);
        if (athlete == null)
            return;

        athlete.Properties = packet.Properties;
    }

    [SubscribePacket]
    public static void OnResetTrainingPoint(ResetTrainingPointPacket packet)
    {
        Athlete athlete = Store.Global.Get<Athlete>(packet.ID);
        if (athlete == null || athlete?.Team?.ID != packet.PlayerIndex)
            return;

        athlete.ResetPoint();
    }

    [SubscribePacket]
    public static void OnSetNewChampionCategory(SetNewChampCategoryPacket packet)
    {
        Athlete athlete = Store.Global.Get<Athlete>(packet.ID);
        if (athlete == null || athlete?.Team?.ID != packet.PlayerIndex)
            return;

        athlete.SetNewChampCategory(packet.Category);
    }

    [SubscribePacket]
    public static void OnSyncNewChamp(SyncAthleteNewChampPacket packet)
    {
        Athlete athlete = Store.Global.Get<Athlete>(packet.ID);
        if (athlete == null)
            return;

        athlete.NewChamp = packet.NewChamp;
    }

    [SubscribePacket]
    public static void OnCheckNewChamp(CheckNewChampPacket packet)
    {
        Athlete athlete = Store.Global.Get<Athlete>(packet.ID);
        if (athlete == null || athlete?.Team?.ID != packet.PlayerIndex)
            return;

        // This clears the same NewChamp field that OnSyncNewChamp fills.
        athlete.NewChamp = null;
    }

    [SubscribePacket]
    public static void OnSyncName(SyncNamePacket packet)
    {
        Athlete athlete = Store.Global.Get<Athlete>(packet.ID);
        if (athlete == null)
            return;

        I18n.Info.Table.ChangeName(athlete.Name, packet.Name);
    }

    [SubscribePacket]
    public static void OnSyncPlayingSeason(SyncPlayingSeasonPacket packet)
    {
        Athlete athlete = Store.Global.Get<Athlete>(packet.ID);
        if (athlete == null)
            return;

        athlete.PlayingSeason = packet.Season;
    }
}
