/// <summary>
/// Listens for match, game, champion, category and league events and awards titles and gems to a
/// team when its counters reach set values. Counters live in the team's EventData under
/// "ItemChecker/..." keys, and rewards go to the TodayData at the same index. Teams without
/// EventData are skipped. Each handler first raises a counter by one and then compares counters,
/// mostly with ==, so a reward fires on the event that brings a count to its target.
/// </summary>
public static class ItemChecker
{
    /// <summary>
    /// Both stores are indexed by the team ID taken from the event.
    /// </summary>
    static EventData Saved(int index)
    {
        return Store.Global.Get<EventData>(index);
    }

    static TodayData Data(int index)
    {
        return Store.Global.Get<TodayData>(index);
    }

    static void AddItem(int index, int type, int id)
    {
        Data(index).AddItem(type, id, true);
    }

    [SubscribeEvent(SingleOnly = false)]
    public static void HandleWin(MatchWinEvent e)
    {
        if (Saved(e.MyTeam) == null)
            return;

        // Only 2:0 and 2:1 match wins are counted; other set scores add nothing.
        if (e.MySet == 2 && e.EnemySet == 0)
            Saved(e.MyTeam).Add("ItemChecker/Match/Win2:0", 1);

        if (e.MySet == 2 && e.EnemySet == 1)
            Saved(e.MyTeam).Add("ItemChecker/Match/Win2:1", 1);

        // These checks run on every win, including wins that raised the other counter, so the same
        // count can be checked more than once.
        if (Saved(e.MyTeam).GetInt("ItemChecker/Match/Win2:0") == 25)
            AddItem(e.MyTeam, (int)ConfigCommon.ItemType.ChangeableTitle, 19);

        // This check uses >=, so it passes again on every win at 50 or above; AddItem ignores an
        // item the team already has, so the title is given once.
        if (Saved(e.MyTeam).GetInt("ItemChecker/Match/Win2:0") >= 50)
            AddItem(e.MyTeam, (int)ConfigCommon.ItemType.UnchangeableTitle, 21);

        if (Saved(e.MyTeam).GetInt("ItemChecker/Match/Win2:1") == 10)
            AddItem(e.MyTeam, (int)ConfigCommon.ItemType.Gem, 11);
    }

    [SubscribeEvent(SingleOnly = false)]
    public static void HandleWin(GameWinEvent e)
    {
        if (Saved(e.MyTeam) == null)
            return;

        // A one-point margin and overtime are counted separately, so one game can raise both.
        if (e.MyKill - e.EnemyKill == 1)
            Saved(e.MyTeam).Add("ItemChecker/Game/Win1", 1);

        if (e.IsOvertime)
            Saved(e.MyTeam).Add("ItemChecker/Game/IsOvertime", 1);

        if (Saved(e.MyTeam).GetInt("ItemChecker/Game/Win1") == 30)
            AddItem(e.MyTeam, (int)ConfigCommon.ItemType.Gem, 22);

        if (Saved(e.MyTeam).GetInt("ItemChecker/Game/IsOvertime") == 40)
            AddItem(e.MyTeam, (int)ConfigCommon.ItemType.UnchangeableTitle, 16);
    }

    [SubscribeEvent(SingleOnly = false)]
    public static void HandleCategoryWin(CategoryUseEvent e)
    {
        // Only wins raise category counters.
        if (e.IsWin == false)
            return;

        if (Saved(e.MyTeam) == null)
            return;

        // The key ends with the enum name, such as "ItemChecker/Category/Melee", which the checks
        // below read back.
        Saved(e.MyTeam).Add($"ItemChecker/Category/{e.Category}", 1);

        if (Saved(e.MyTeam).GetInt($"ItemChecker/Category/{ChampionCategory.Melee}") == 20)
            AddItem(e.MyTeam, (int)ConfigCommon.ItemType.ChangeableTitle, 1);

        if (Saved(e.MyTeam).GetInt($"ItemChecker/Category/{ChampionCategory.Magic}") == 50)
            AddItem(e.MyTeam, (int)ConfigCommon.ItemType.ChangeableTitle, 21);

        if (Saved(e.MyTeam).GetInt($"ItemChecker/Category/{ChampionCategory.Ranger}") == 100)
            AddItem(e.MyTeam, (int)ConfigCommon.ItemType.ChangeableTitle, 3);
    }

    [SubscribeEvent(SingleOnly = false)]
    public static void HandleChampWin(ChampUseEvent e)
    {
        if (e.IsWin == false)
            return;

        if (Saved(e.Team) == null)
            return;

        // The champion name forms the key. Every name accumulates, but only the names checked
        // below lead to rewards.
        Saved(e.Team).Add($"ItemChecker/Champ/" + e.Name, 1);

        if (Saved(e.Team).GetInt($"ItemChecker/Champ/Pyromancer") == 30)
            AddItem(e.Team, (int)ConfigCommon.ItemType.Gem, 2);
        if (Saved(e.Team).GetInt($"ItemChecker/Champ/LightningMage") == 30)
            AddItem(e.Team, (int)ConfigCommon.ItemType.Gem, 3);
        if (Saved(e.Team).GetInt($"ItemChecker/Champ/IceMage") == 30)
            AddItem(e.Team, (int)ConfigCommon.ItemType.Gem, 9);
        if (Saved(e.Team).GetInt($"ItemChecker/Champ/Ninja") == 7)
            AddItem(e.Team, (int)ConfigCommon.ItemType.UnchangeableTitle, 12);
        if (Saved(e.Team).GetInt($"ItemChecker/Champ/Priest") == 7)
            AddItem(e.Team, (int)ConfigCommon.ItemType.UnchangeableTitle, 19);
        if (Saved(e.Team).GetInt($"ItemChecker/Champ/Sniper") == 30)
            AddItem(e.Team, (int)ConfigCommon.ItemType.UnchangeableTitle, 6);
        if (Saved(e.Team).GetInt($"ItemChecker/Champ/Fighter") == 30)
            AddItem(e.Team, (int)ConfigCommon.ItemType.UnchangeableTitle, 11);
        if (Saved(e.Team).GetInt($"ItemChecker/Champ/Knight") == 30)
            AddItem(e.Team, (int)ConfigCommon.ItemType.UnchangeableTitle, 13);
        if (Saved(e.Team).GetInt($"ItemChecker/Champ/Monk") == 30)
            AddItem(e.Team, (int)ConfigCommon.ItemType.UnchangeableTitle, 20);
        if (Saved(e.Team).GetInt($"ItemChecker/Champ/Pythoness") == 30)
            AddItem(e.Team, (int)ConfigCommon.ItemType.UnchangeableTitle, 26);
        if (Saved(e.Team).GetInt($"ItemChecker/Champ/Vampire") == 70)
            AddItem(e.Team, (int)ConfigCommon.ItemType.UnchangeableTitle, 25);
    }

    [SubscribeEvent(SingleOnly = false)]
    public static void HandleLeagueResult(LeagueResultEvent e)
    {
        if (Saved(e.ID) == null)
            return;

        // Only first places change counters, and total counts only those with Level below 5.
        if (e.Rank == 1)
        {
            if (e.Level < 5)
                Saved(e.ID).Add($"ItemChecker/League/total", 1);

            // The per-level counter uses 6 in place of the level while the network state reports
            // in-game.
            Saved(e.ID).Add($"ItemChecker/League/{(NetworkHandler.Instance.State.IsInGame() ? 6 : e.Level)}", 1);
        }

        // This check runs on every result, not just first places, so it passes again on a later
        // result while the total stays at 4; AddItem gives the item only the first time.
        if (Saved(e.ID).GetInt($"ItemChecker/League/total") == 4)
            AddItem(e.ID, (int)ConfigCommon.ItemType.ChangeableTitle, 22);

        // Three first places recorded under level 4 give a gem.
        if (Saved(e.ID).GetInt("ItemChecker/League/4") == 3)
            AddItem(e.ID, (int)ConfigCommon.ItemType.Gem, 7);
    }
}
