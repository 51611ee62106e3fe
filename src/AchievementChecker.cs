/*
 * Turns game events into Steam stat updates and achievement unlocks. Each handler marked with
 * SubscribeEvent filters its event to the player's side, using team ID 0 where the event carries a
 * team. It then calls SteamworksHandler to add to or raise a stat and to set an achievement by ID.
 * Thresholds that span many events use running totals in the EventData record at ID 0 of
 * Store.Global, reached through Saved. Handlers update that record with Add or Set before reading
 * it back with GetInt, so each check already includes the current event.
 */
using System.Collections.Generic;
using System.Linq;

public static class AchievementChecker
    {
        /// <summary>
        /// Each access does a fresh Store.Global lookup of the EventData with ID 0, and nothing is
        /// cached in this class.
        /// </summary>
        static EventData Saved
        {
            get { return Store.Global.Get<EventData>(0); }
        }

        [SubscribeEvent(SingleOnly = true)]  // 리그 우승
        public static void CheckLeagueWin(MatchWinEvent e)
        {
            // Counts only when MyTeam is 0 and MySet is exactly 2; any other combination returns
            // before any stat changes.
            if (e.MyTeam != 0) return;
            if (e.MySet != 2) return;

            SteamworksHandler.AddStatInt("TotalLeagueWinCount", 1);
            SteamworksHandler.SetAchievement("01_FIRST_WIN");
        }

        [SubscribeEvent(SingleOnly = true)]
        public static void CheckLeagueResult(LeagueResultEvent e)
        {
            // Only a first-place finish counts. Levels 1 to 4 each map to their own stat and
            // achievement through separate ifs, so a Level outside 1 to 4 still reaches the
            // unbeaten check below.
            if (e.Rank != 1) return;
            if (e.Level == 1)
            {
                SteamworksHandler.AddStatInt("AmateurLeague", 1);
                SteamworksHandler.SetAchievement("03_AMATEUR");
            }
            if (e.Level == 2)
            {
                SteamworksHandler.AddStatInt("SemiProLeague", 1);
                SteamworksHandler.SetAchievement("04_SEMI_PRO");
            }
            if (e.Level == 3)
            {
                SteamworksHandler.AddStatInt("Pro2League", 1);
                SteamworksHandler.SetAchievement("05_PRO_2");
            }
            if (e.Level == 4)
            {
                SteamworksHandler.AddStatInt("Pro1League", 1);
                SteamworksHandler.SetAchievement("06_PRO_1");
            }
            // Checked independently of Level, so an unbeaten first place at level 2 sets both
            // 04_SEMI_PRO and 12_NEVER_LOSE.
            if(e.LoseGame == 0)
            {
                SteamworksHandler.AddStatInt("NoLoseLeague", 1);
                SteamworksHandler.SetAchievement("12_NEVER_LOSE");
            }
        }

        [SubscribeEvent(SingleOnly = true)]  // 계약 체결
        public static void CheckRecruit(RecruitEvent a)
        {
            // Runs on every recruit event with no filter: the stat grows by 1 and the achievement
            // call is made each time.
            SteamworksHandler.AddStatInt("TotalRecruitCount", 1);
            SteamworksHandler.SetAchievement("02_FIRST_RECRUIT");
        }

        [SubscribeEvent(SingleOnly = true)]
        public static void CheckWorldsChampion(WorldsWinEvent a)
        {
            SteamworksHandler.AddStatInt("WorldsChampion", 1);
            SteamworksHandler.SetAchievement("07_WORLD");            
        }

        [SubscribeEvent(SingleOnly = true)]
        public static void CheckGoWorlds(GoWorldsEvent a)
        {
            SteamworksHandler.AddStatInt("WorldsGo", 1);
            SteamworksHandler.SetAchievement("13_WORLD_START");
        }

        [SubscribeEvent(SingleOnly = true)]
        public static void CheckLegendItem(GetItemEvent e)
        {
            // Only items whose Level is exactly 4 count.
            if (e.Level != 4) return;
            
            SteamworksHandler.AddStatInt("LegendItemCount", 1);
            SteamworksHandler.SetAchievement("10_LEGEND");
        }

        [SubscribeEvent(SingleOnly = true)]
        public static void CheckGameWin(GameWinEvent e)
        {
            if (e.MyTeam != 0) return;
            // Wins that are not sudden death change nothing.
            if (e.IsSuddenDeath)
            {
                SteamworksHandler.AddStatInt("SuddenDeathWin", 1);
                SteamworksHandler.SetAchievement("14_SUDDEN_DEATH");
            }
        }

        [SubscribeEvent(SingleOnly = true)]
        public static void CheckGameResult(GameResultEvent e)
        {
            if (e.MyTeam != 0) return;
            // Adds this game's kills to the saved running total and reads back the new sum, so
            // MaxKillCounts tracks the cumulative total while TotalKillCounts grows by this game's
            // kills alone.
            Saved.Add("Achievement/Kill", e.MyKill);
            int myTotalKill = Saved.GetInt("Achievement/Kill");
            SteamworksHandler.MaxStatInt("MaxKillCounts", myTotalKill);
            SteamworksHandler.AddStatInt("TotalKillCounts", e.MyKill);
            if (myTotalKill >= 5000) 
            {
                SteamworksHandler.SetAchievement("17_KILL_5000");
            }
            // Example: MyAverStat 70 against EnemyAverStat 80 gives 70 <= 70, so out-killing the
            // enemy counts as a banpick win. The lose case mirrors it, with an average at least 10
            // higher and fewer kills. Equal kills satisfy neither.
            if (e.MyKill > e.EnemyKill && e.MyAverStat <= e.EnemyAverStat - 10)
            {
                SteamworksHandler.AddStatInt("BanpickWin", 1);
                SteamworksHandler.SetAchievement("24_WIN_BANPICK");
            }
            if (e.MyKill < e.EnemyKill && e.MyAverStat >= e.EnemyAverStat + 10)
            {
                SteamworksHandler.AddStatInt("BanpickLose", 1);
                SteamworksHandler.SetAchievement("25_LOSE_BANPICK");
            }
        }

        [SubscribeEvent(SingleOnly = true)]
        public static void CheckInterview(InterviewEvent e)
        {
            // Both saved totals are updated before they are read, so an interview that moves
            // either count from 28 to 31 unlocks its achievement in this same call.
            Saved.Add("Achievement/LockerRoomUpCount", e.PositiveCount);
            Saved.Add("Achievement/LockerRoomDownCount", e.NegativeCount);
            int lockerRoomUpCount = Saved.GetInt("Achievement/LockerRoomUpCount");
            int lockerRoomDownCount = Saved.GetInt("Achievement/LockerRoomDownCount");
            SteamworksHandler.AddStatInt("LockerRoomUpCount", e.PositiveCount);
            SteamworksHandler.AddStatInt("LockerRoomDownCount", e.NegativeCount);
            if (lockerRoomUpCount >= 30)
            {
                SteamworksHandler.SetAchievement("20_LOCKER_ROOM_SUCCESS");
            }
            if (lockerRoomDownCount >= 30)
            {
                SteamworksHandler.SetAchievement("19_LOCKER_ROOM_FAIL");
            }
        }

        [SubscribeEvent(SingleOnly = true)]
        public static void CheckDoneUpgrade(DoneUpgradeEvent a)
        {
            SteamworksHandler.AddStatInt("DoneUpgrade", 1);
            SteamworksHandler.SetAchievement("11_UPGRADE_DONE");
        }

        [SubscribeEvent(SingleOnly = true)]
        public static void CheckContract(ContractEvent e)
        {
            // MaxStatInt keeps the largest contract length seen, and the achievement needs a Year
            // of 5 or more.
            SteamworksHandler.MaxStatInt("MaxContractYear", e.Year);
            if(e.Year >= 5)
            {
                SteamworksHandler.SetAchievement("16_CONTRACT_5");
            }
        }
        
        [SubscribeEvent(SingleOnly = true)]
        public static void CheckGhostStack(GhostStackEvent e)
        {
            // Follows the same pattern as contracts: the highest stack is kept, and 15 or more
            // unlocks 27_GHOST.
            SteamworksHandler.MaxStatInt("MaxGhostStack", e.Stack);
            if (e.Stack >= 15)
            {
                SteamworksHandler.SetAchievement("27_GHOST");
            }
        }

        [SubscribeEvent(SingleOnly = true)]
        public static void UseAssassin(CategoryUseEvent e) 
        {
            // Any other category returns before the saved counter or the stat moves, and the
            // hundredth saved assassin use unlocks 26_ASSASSIN.
            if (e.Category != ChampionCategory.Assassin) return;
            Saved.Add("Achievement/UseAssassinCount", 1);
            SteamworksHandler.AddStatInt("UseAssassinCount", 1);
            if(Saved.GetInt("Achievement/UseAssassinCount") >= 100)
            {
                SteamworksHandler.SetAchievement("26_ASSASSIN");
            }
        }

        [SubscribeEvent(SingleOnly =true)]
        public static void CheckGameSet(MatchGameSetEvent e)
        {
            // Loads every GameStat of the set by ID, keeping the order of GameStatIDs. The later
            // passes rely on that order: index i-1 is treated as the game before i, and IsMyWin
            // positions match these indices.
            var gameStats = e.GameStatIDs.Select(id => Store.Global.Get<GameStat>(id)).ToList();
            // 22 - 23
            foreach (GameStat g in gameStats)
            {
                // Only games whose schedule has PlayerCount 4 qualify. My side is the entries
                // whose athlete's team ID is 0; the ?. checks drop entries with a null athlete or
                // team. All returns true on an empty list, so a game with no matching entries
                // passes both checks.
                if (g.Schedule.PlayerCount == 4)
                {
                    var myTeam = g.ChampStat.Where(s => s.Athlete?.Team?.ID == 0).ToList();
                    // Worst means every player's experience on the champion played is 0; best
                    // means each equals that athlete's BestExp.
                    if (myTeam.All(p => p.Athlete.GetExp(p.Stat.Champion) == 0))
                    {
                        SteamworksHandler.AddStatInt("WorstScenario", 1);
                        SteamworksHandler.SetAchievement("23_WORST_SCENARIO");
                    }
                    if (myTeam.All(p => p.Athlete.GetExp(p.Stat.Champion) == p.Athlete.BestExp))
                    {
                        SteamworksHandler.AddStatInt("BestScenario", 1);
                        SteamworksHandler.SetAchievement("22_BEST_SCENARIO");
                    }
                }
            }
            // 21
            var IsMyWin = new List<bool>();
            foreach (GameStat g in gameStats)
            {
                // && binds tighter than ||, so this is true when my team is blue and blue scored
                // more, or when my team is red and red scored more; a tie is recorded as false.
                IsMyWin.Add(g.BlueTeam?.ID == 0 && g.BlueScore > g.RedScore || g.RedTeam?.ID == 0 && g.RedScore > g.BlueScore);
                var myTeam = g.ChampStat.Where(s => s.Athlete?.Team?.ID == 0).ToList();
                // For each configured champion, the saved streak resets to 0 if my side did not
                // play it in this game and grows by 1 if it did. Example: played in three straight
                // games then skipped gives 1, 2, 3, 0. LoveBanpick keeps the longest streak, and
                // 20 unlocks 21_LOVE_BANPICK.
                foreach (var champ in Store.Global.Config.Game.Champions)
                {
                    if (myTeam.Find(p => p.Stat.Champion == champ.Name) == null)
                    {
                        Saved.Set("Achievement/Streak/" + champ.Name, 0);
                    }
                    else
                    {
                        Saved.Add("Achievement/Streak/" + champ.Name, 1);
                    }

                    SteamworksHandler.MaxStatInt("LoveBanpick",Saved.GetInt("Achievement/Streak/" + champ.Name));
                    if (Saved.GetInt("Achievement/Streak/" + champ.Name) >= 20)
                    {
                        SteamworksHandler.SetAchievement("21_LOVE_BANPICK");            
                    }
                }
            }
            // 18 - 15, 08 - 09
            for(int i = 1; i < gameStats.Count; i++)
            {
                //18
                var prePlayers = gameStats[i - 1].ChampStat.Where(s => s.Athlete?.Team?.ID == 0).ToList();
                var matchPlayers = gameStats[i].ChampStat.Where(s => s.Athlete?.Team?.ID == 0).ToList();
                // Counts my players in game i whose Athlete, compared with ==, is not among my
                // players in game i-1. With two swapped in, 2 is added to a saved total that is
                // never reset here, so 18_CHANGE_100 accumulates across sets.
                int matchMember = matchPlayers.Count(p => prePlayers.Find(pr => pr.Athlete == p.Athlete) == null);
                Saved.Add("Achievement/ChangeMember", matchMember);
                int changeMemberCount = Saved.GetInt("Achievement/ChangeMember");
                SteamworksHandler.MaxStatInt("ChangeMemberCount", changeMemberCount);
                if(changeMemberCount >= 100)
                {
                    SteamworksHandler.SetAchievement("18_CHANGE_100");
                }
                //15
                var preEnemies = gameStats[i - 1].ChampStat.Where(s => s.Athlete?.Team?.ID != 0).ToList();
                // preEnemies holds every entry not on team 0, including entries with no athlete or
                // team. This needs each champion my side plays now to have been played by that
                // group in the previous game, plus a win in the current game.
                if (matchPlayers.All(n => preEnemies.Any(en => en.Stat.Champion == n.Stat.Champion)))
                {
                    if (IsMyWin[i])
                    {
                        SteamworksHandler.AddStatInt("TeacherCount", 1);
                        SteamworksHandler.SetAchievement("15_TEACHER");
                    }
                }
            }
            //0909 - 0808
            if (IsMyWin.Count == 5)
            {
                // Only sets of exactly five games are checked. Losing games 1 and 2 and then
                // winning 3 to 5 is a reverse sweep win; the mirrored pattern is a reverse sweep
                // loss.
                if (!IsMyWin[0] && !IsMyWin[1] && IsMyWin[2] && IsMyWin[3] && IsMyWin[4])
                {
                    SteamworksHandler.AddStatInt("ReverseSweepWin", 1);
                    SteamworksHandler.SetAchievement("08_REVERSE_WIN");
                }
                if (IsMyWin[0] && IsMyWin[1] && !IsMyWin[2] && !IsMyWin[3] && !IsMyWin[4])
                {
                    SteamworksHandler.AddStatInt("ReverseSweepLose", 1);
                    SteamworksHandler.SetAchievement("09_REVERSE_LOSE");
                }
            }
        }
}
