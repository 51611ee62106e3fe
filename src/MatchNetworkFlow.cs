/*
 * Runs the server side of networked matches: MatchFlowHandler builds one MatchFlowState per
 * scheduled match and runs its MatchRoutine as a Unity coroutine, which plays games until one team
 * reaches the match's NeedWin. Each game passes through select, ban/pick, lineup swap, simulation
 * and close stages. Before most stages the routine waits in ReadyAll until both clients have
 * reported reaching a step through MatchFlowProcessPacket, and a disconnected side is marked as
 * having reached it. Client requests arrive through the static packet handlers, which find the
 * state by team ID, and are accepted only in the matching Phase.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Banpick;
using UnityEngine;
/// <summary>
/// Per-match state shared between the coroutine stages and the request handlers. Players are
/// identified by team IDs, since InitMatchFlow fills BluePlayer and RedPlayer from the schedule's
/// team IDs. The side each player plays alternates by game: BluePlayer is on the blue side when
/// BlueMatch + RedMatch is even and on the red side otherwise.
/// </summary>
public class MatchFlowState
{
    /// <summary>
    /// Set once MatchRoutine finishes; MatchFlowHandler.Update then removes the state.
    /// </summary>
    public bool IsEnd;
    public int MatchID;
    public int BluePlayer;
    public int RedPlayer;

    /// <summary>
    /// Games won in the series, counted per player rather than per side; CloseMatchRoutine maps
    /// side scores back to players.
    /// </summary>
    public int BlueMatch;
    public int RedMatch;
    /// <summary>
    /// Kill totals over the series, accumulated per player the same way and passed to
    /// ApplyMatchResult.
    /// </summary>
    public int BlueKill;
    public int RedKill;

    /// <summary>
    /// Latest progress each client reported through Ready, as a step and a wait counter; stages
    /// compare it with IsAfter, and ReadyAll also writes it for disconnected players.
    /// </summary>
    public (MatchFlowStep step, int wait) BlueReady;
    public (MatchFlowStep step, int wait) RedReady;
    /// <summary>
    /// Gates requests: RequestBanpick works only in BanPick and RequestSwap only in Ready.
    /// </summary>
    public MatchPhase Phase;

    /// <summary>
    /// Index of the current turn in the list from BanpickUtil.GetTurns; it is also the step number
    /// a ban/pick request must carry to be accepted.
    /// </summary>
    public int BanpickOrder = 0;

    private List<string> BluePick = new List<string>();
    private List<string> RedPick = new List<string>();
    private List<string> BlueBan = new List<string>();
    private List<string> RedBan = new List<string>();
    /// <summary>
    /// Athlete IDs that played the first game of the series; used for the last argument of
    /// AddChampion and SetAthlete.
    /// </summary>
    private HashSet<int> FirstPlayer = new HashSet<int>();

    /// <summary>
    /// Seconds since the last accepted ban or pick; BanpickRoutine forces a random choice once it
    /// reaches 32.
    /// </summary>
    public float AutoBanpickTime = 0f;

    public Game Game;

    /// <summary>
    /// Ban/pick search engine, rebuilt each game; every accepted ban and pick is fed to it so its
    /// automatic choices and SwapByAI see the same draft.
    /// </summary>
    private IBanPick Banpick;

    /// <summary>
    /// A player ID matching neither side is ignored. The step is stored as given, so a later report
    /// can also move a player back.
    /// </summary>
    public void Ready(int player, (MatchFlowStep step, int wait) step)
    {
        if (player == BluePlayer)
        {
            BlueReady = step;
        }

        if (player == RedPlayer)
        {
            RedReady = step;
        }
    }

    /// <summary>
    /// Plays the series. It ends at once if the network state is not in game; otherwise IsEnd is
    /// set only after the loop exits, when one player has NeedWin wins. Example: with NeedWin 2 and
    /// a 1-1 score, a third game starts with sides swapped relative to game two.
    /// </summary>
    public IEnumerator MatchRoutine()
    {
        if (!NetworkHandler.Instance.State.IsInGame())
        {
            yield break;
        }

        var match = Store.Global.Get<MatchSchedule>(MatchID);

        yield return ReadyRoutine();

        while (BlueMatch < match.NeedWin && RedMatch < match.NeedWin)
        {
            // Both ready markers are reset so this game's stage waits compare against fresh
            // reports instead of the steps reported in the previous game.
            BlueReady = (MatchFlowStep.Ready, 0);
            RedReady = (MatchFlowStep.Ready, 0);
            var network = Store.Global.GetNetwork();
            var today = Store.Global.Get<TodayData>(0);

            if (Store.Global.UseNewAI)
            {
                // The search engine follows the global UseNewAI flag; each gets a fresh random
                // seed.
                Banpick = new MtcsBanPick((network as global::Banpick.ML.PredictionModel), Store.Global.Config.Game, today.Patch, new RandomWrapper(Random.Range(0, 100000000)), today.BanpickRule, 0.4f);
            }
            else
            {
                Banpick = new MonteBanPick(network, Store.Global.Config.Game, today.Patch, new RandomWrapper(Random.Range(0, 100000000)), today.BanpickRule, 1000);
            }

            int playerCount = match.PlayerCount;
            // Side assignment: on an even game count BluePlayer's team plays blue, on an odd count
            // the teams swap; the same expression recurs in every stage.
            var blueTeam = Store.Global.Get<TeamInfo>((BlueMatch + RedMatch) % 2 == 0 ? BluePlayer : RedPlayer);
            var redTeam = Store.Global.Get<TeamInfo>((BlueMatch + RedMatch) % 2 == 0 ? RedPlayer : BluePlayer);

            // The game number passed is 1-based: BlueMatch + RedMatch + 1.
            Game = new Game(
                playerCount, BlueMatch + RedMatch + 1, match.NeedWin, Store.Global.Config.Game,
                blueTeam,
                redTeam,
                new RandomWrapper(Random.Range(0, 100000000)), true, new GameRule()
                );

            // Stages run in sequence; each sets Phase, which decides which client requests are
            // accepted at that time.
            yield return SelectRoutine();

            yield return BanpickRoutine();
            yield return SwapRoutine();
            yield return GameRoutine();
            yield return CloseMatchRoutine();
        }


        IsEnd = true;
    }

    /// <summary>
    /// Handles a ban or pick request from a client or from the automatic paths in BanpickRoutine.
    /// Any failed check returns silently, leaving BanpickOrder unchanged so the turn stays open.
    /// </summary>
    public void RequestBanpick(int player, int step, string champID)
    {
        if (Phase != MatchPhase.BanPick)
        {
            return;
        }

        // A turn is taken only once both copies have shown it (reported (Banpick, order + 1)); a
        // disconnected side counts as shown, as in ReadyAll.
        var shown = (MatchFlowStep.Banpick, BanpickOrder + 1);
        if ((!IsAfter(BlueReady, shown) && NetworkHandler.Instance.IsConnected(BluePlayer))
         || (!IsAfter(RedReady, shown) && NetworkHandler.Instance.IsConnected(RedPlayer)))
        {
            return;
        }

        (TeamType team, int count, bool banpick)[] turns = BanpickUtil.GetTurns(Store.Global.Get<TodayData>(0).BanpickRule);
        // Maps the turn's side to a player ID using this game's side assignment, so only the
        // player whose side holds the turn may act.
        int blue = BluePlayer;
        int red = RedPlayer;
        if ((BlueMatch + RedMatch) % 2 == 1)
        {
            blue = RedPlayer;
            red = BluePlayer;
        }

        if ((turns[BanpickOrder].team == TeamType.Blue && player != blue) ||
            (turns[BanpickOrder].team == TeamType.Red && player != red))
        {
            return;
        }

        // Rejected: a champion already banned or picked by either side, the day's global ban, a
        // step that is not the current turn (a late or repeated request), or a name not in today's
        // patch.
        if (BlueBan.Contains(champID) || RedBan.Contains(champID)
         || BluePick.Contains(champID) || RedPick.Contains(champID)
         || Store.Global.Get<TodayData>(0).GlobalBan == champID
         || step != BanpickOrder
         || !Store.Global.Config.Game.GetChampionsByPatch(Store.Global.Get<TodayData>(0).Patch).Any((c) => c.Name == champID))
        {
            return;
        }

        // A turn whose banpick flag is false is a ban.
        if (turns[BanpickOrder].banpick == false)
        {
            if (turns[BanpickOrder].team == TeamType.Blue)
            {
                BlueBan.Add(champID);
            }
            else
            {
                RedBan.Add(champID);
            }
            Banpick.Ban(Store.Global.Config.GetEntityInfo<ChampionInfo>(champID));
        }
        else
        {
            if (turns[BanpickOrder].team == TeamType.Blue)
            {
                BluePick.Add(champID);
            }
            else
            {
                RedPick.Add(champID);
            }

            var blueTeam = Store.Global.Get<TeamInfo>((BlueMatch + RedMatch) % 2 == 0 ? BluePlayer : RedPlayer);
            var redTeam = Store.Global.Get<TeamInfo>((BlueMatch + RedMatch) % 2 == 0 ? RedPlayer : BluePlayer);

            var blueFirst = blueTeam.Athletes.Where((a) => a.Belong == AthleteBelong.FirstTeam).ToList();
            var redFirst = redTeam.Athletes.Where((a) => a.Belong == AthleteBelong.FirstTeam).ToList();

            var teamPicks = turns[BanpickOrder].team == TeamType.Blue ? blueFirst : redFirst;
            var picks = turns[BanpickOrder].team == TeamType.Blue ? BluePick : RedPick;


            // The pick goes to the first-team athlete at the index of this pick: the third blue
            // pick (BluePick.Count is 3 after adding) is given to blueFirst[2].
            Banpick.Pick(Store.Global.Config.GetEntityInfo<ChampionInfo>(champID), turns[BanpickOrder].team, teamPicks[picks.Count - 1]);
        }


        // Both clients get the same packet; Team carries the requesting player's ID, not the side.
        NetworkHandler.Instance.SendToPlayer(BluePlayer, (new OnBanPickPacket()
        {
            Team = player,
            ChampionID = champID,
        }));
        NetworkHandler.Instance.SendToPlayer(RedPlayer, (new OnBanPickPacket()
        {
            Team = player,
            ChampionID = champID,
        }));

        // Advancing the order and clearing the timer restarts the 32-second limit for the next
        // turn.
        BanpickOrder++;
        AutoBanpickTime = 0f;
    }

    /// <summary>
    /// Swaps athletes between two champions during the Ready phase. team is a team ID; both athlete
    /// IDs must be among the first PlayerCount first-team athletes of that team, otherwise the
    /// request is ignored. The champion found for each athlete then takes the other athlete, and
    /// both clients are told of the swap.
    /// </summary>
    public void RequestSwap(int team, int from, int to)
    {
        if (Phase != MatchPhase.Ready)
        {
            return;
        }
        var firstTeam = Store.Global.Get<TeamInfo>(team).Athletes.Where((a) => a.Belong == AthleteBelong.FirstTeam).ToList();
        var fromIndex = firstTeam.FindIndex((a) => a.ID == from);
        var toIndex = firstTeam.FindIndex((a) => a.ID == to);
        var playerCount = Store.Global.Get<MatchSchedule>(MatchID).PlayerCount;

        if (fromIndex < 0 || fromIndex >= playerCount)
        {
            return;
        }

        if (toIndex < 0 || toIndex >= playerCount)
        {
            return;
        }

        var fromChamp = Game.FindChampions(((c) => c.Athlete.ID == from))[0];
        var toChamp = Game.FindChampions(((c) => c.Athlete.ID == to))[0];

        var oldfromInfo = Store.Global.Get<Athlete>(fromChamp.Athlete.ID);
        var oldtoInfo = Store.Global.Get<Athlete>(toChamp.Athlete.ID);

        // The second argument is true when the incoming athlete was not in the first game's
        // lineup, as in BanpickRoutine.
        fromChamp.SetAthlete(new AthleteMatch(oldtoInfo), !FirstPlayer.Contains(oldtoInfo.ID));
        toChamp.SetAthlete(new AthleteMatch(oldfromInfo), !FirstPlayer.Contains(oldfromInfo.ID));

        NetworkHandler.Instance.SendToPlayer(BluePlayer, (new OnAthleteSwapPacket()
        {
            Team = team,
            From = from,
            To = to,
        }));

        NetworkHandler.Instance.SendToPlayer(RedPlayer, (new OnAthleteSwapPacket()
        {
            Team = team,
            From = from,
            To = to,
        }));
    }

    /// <summary>
    /// Fallback for an expired turn: picks a random champion still free in today's patch and
    /// submits it through RequestBanpick as the player on turn, so it passes the same checks and
    /// broadcast as a client request.
    /// </summary>
    private void RandomSelect()
    {
        (TeamType team, int count, bool banpick)[] turns = BanpickUtil.GetTurns(Store.Global.Get<TodayData>(0).BanpickRule);
        int blue = BluePlayer;
        int red = RedPlayer;
        if ((BlueMatch + RedMatch) % 2 == 1)
        {
            blue = RedPlayer;
            red = BluePlayer;
        }
        var random_select = Store.Global.Config.Game.GetChampionsByPatch(Store.Global.Get<TodayData>(0).Patch).Where((c) =>
        {
            return !BlueBan.Contains(c.Name) && !BluePick.Contains(c.Name) &&
            !RedBan.Contains(c.Name) && !RedPick.Contains(c.Name) && Store.Global.Get<TodayData>(0).GlobalBan != c.Name;
        }).ToList().RandomSelect(new UnityRandom());
        RequestBanpick(turns[BanpickOrder].team == TeamType.Blue ? blue : red, BanpickOrder, random_select.Name);
    }

    /// <summary>
    /// Orders progress markers: step first, then wait. Example: (Banpick, 3) is after (Banpick, 3)
    /// and (Banpick, 2), but not after (Banpick, 4).
    /// </summary>
    private bool IsAfter((MatchFlowStep step, int wait) a, (MatchFlowStep step, int wait) b)
    {
        return a.step > b.step || (a.step == b.step && a.wait >= b.wait);
    }

    /// <summary>
    /// Waits until both players have reached step. With a negative time it waits frame by frame
    /// with no limit. Otherwise it counts down once per second, sending the remaining seconds to
    /// both players, and returns when both are ready or time reaches 0, without marking late
    /// players ready. In both modes a disconnected player is marked as having reached the step, so
    /// it never holds up the other.
    /// </summary>
    private IEnumerator ReadyAll(int time, (MatchFlowStep step, int wait) step)
    {
        if (time < 0)
        {
            while (!IsAfter(BlueReady, step) || !IsAfter(RedReady, step))
            {
                if (!NetworkHandler.Instance.IsConnected(BluePlayer))
                {
                    BlueReady = step;
                }
                if (!NetworkHandler.Instance.IsConnected(RedPlayer))
                {
                    RedReady = step;
                }
                yield return null;
            }
        }
        else
        {
            NetworkHandler.Instance.SendToPlayer(BluePlayer, new MatchTimePacket()
            {
                Time = time,
            });

            NetworkHandler.Instance.SendToPlayer(RedPlayer, new MatchTimePacket()
            {
                Time = time,
            });

            if (!NetworkHandler.Instance.IsConnected(BluePlayer))
            {
                BlueReady = step;
            }

            if (!NetworkHandler.Instance.IsConnected(RedPlayer))
            {
                RedReady = step;
            }

            // Example: time 65 sends 65 at once, then 64, 63 and so on after each second; at 0 the
            // wait ends even if a player has not reported.
            while ((!IsAfter(BlueReady, step) || !IsAfter(RedReady, step)) && time > 0)
            {
                yield return new WaitForSeconds(1f);

                time--;
                NetworkHandler.Instance.SendToPlayer(BluePlayer, new MatchTimePacket()
                {
                    Time = time,
                });

                NetworkHandler.Instance.SendToPlayer(RedPlayer, new MatchTimePacket()
                {
                    Time = time,
                });
                if (!NetworkHandler.Instance.IsConnected(BluePlayer))
                {
                    BlueReady = step;
                }

                if (!NetworkHandler.Instance.IsConnected(RedPlayer))
                {
                    RedReady = step;
                }
            }
        }
    }

    private IEnumerator ReadyRoutine()
    {
        yield return ReadyAll(-1, (MatchFlowStep.Ready, 0));
    }

    /// <summary>
    /// Skipped for a non-draft single match. Otherwise clients are told to open selection, the
    /// phase starts once both reach Select, and they then have 65 seconds to reach Banpick.
    /// </summary>
    private IEnumerator SelectRoutine()
    {
        var multiState = Store.Global.Get<MultiplayData>(0);

        if (multiState.Type == MultiplayType.SingleMatch && multiState.SingleMatch.IsDraft == false)
        {
            yield break;
        }

        NetworkHandler.Instance.SendToPlayer(BluePlayer, new MatchStartSelectPacket());
        NetworkHandler.Instance.SendToPlayer(RedPlayer, new MatchStartSelectPacket());

        yield return ReadyAll(-1, (MatchFlowStep.Select, 0));
        Phase = MatchPhase.Select;

        yield return ReadyAll(65, (MatchFlowStep.Banpick, 0));
    }

    /// <summary>
    /// Runs the draft for one game: it clears the draft lists, seeds the search engine with the
    /// global ban, strategies and each side's first-team athletes, walks the turn list, then hands
    /// bans and picks to the Game.
    /// </summary>
    private IEnumerator BanpickRoutine()
    {
        Phase = MatchPhase.BanPick;
        var today = Store.Global.Get<TodayData>(0);
        var blueTeam = Store.Global.Get<TeamInfo>((BlueMatch + RedMatch) % 2 == 0 ? BluePlayer : RedPlayer);
        var redTeam = Store.Global.Get<TeamInfo>((BlueMatch + RedMatch) % 2 == 0 ? RedPlayer : BluePlayer);

        // The orders list every athlete ID of each side's team, not only the first team.
        var startPacket = new MatchStartBanpickPacket()
        {
            BlueOrder = blueTeam.Athletes.Select(a => a.ID).ToList(),
            RedOrder = redTeam.Athletes.Select(a => a.ID).ToList(),
        };

        NetworkHandler.Instance.SendToPlayer(BluePlayer, startPacket);
        NetworkHandler.Instance.SendToPlayer(RedPlayer, startPacket);

        if (today.GlobalBan != null)
        {
            Banpick.GlobalBan(Store.Global.Config.Game.GetChampionByName(today.GlobalBan));
        }

        Banpick.SetStrategy(blueTeam.Strategy, redTeam.Strategy);
        (TeamType team, int count, bool banpick)[] turns = BanpickUtil.GetTurns(Store.Global.Get<TodayData>(0).BanpickRule);
        BanpickOrder = 0;
        BlueBan.Clear();
        RedBan.Clear();
        BluePick.Clear();
        RedPick.Clear();

        var blueFirst = blueTeam.Athletes.Where((a) => a.Belong == AthleteBelong.FirstTeam).ToList();
        var redFirst = redTeam.Athletes.Where((a) => a.Belong == AthleteBelong.FirstTeam).ToList();

        // Uses today's PlayerCount; each side needs at least that many first-team athletes.
        for (int i = 0; i < today.PlayerCount; i++)
        {
            Banpick.Add(blueFirst[i], TeamType.Blue);
            Banpick.Add(redFirst[i], TeamType.Red);
        }

        // The last entry of the turn list is its end marker (count 0), not a turn.
        while (BanpickOrder < turns.Length - 1)
        {
            Task<string> auto = null;
            int autoRequestTurn = -1;
            // A turn ends through an accepted request, which resets AutoBanpickTime; if 32 seconds
            // pass first, the inner loop exits and RandomSelect fills the turn.
            while (AutoBanpickTime < 32 && BanpickOrder < turns.Length - 1)
            {
                var step = (MatchFlowStep.Banpick, BanpickOrder + 1);
                if (!IsAfter(BlueReady, step) || !IsAfter(RedReady, step))
                {
                    // The current turn is only played once both clients have reported showing it;
                    // a disconnected client is forced there.
                    yield return ReadyAll(-1, step);
                }
                // An automatic result computed for an earlier turn is dropped so it cannot be
                // submitted on a later one.
                if (autoRequestTurn != BanpickOrder)
                {
                    auto = null;
                }
                int playerID = turns[BanpickOrder].team == TeamType.Blue ? blueTeam.ID : redTeam.ID;
                // For a disconnected player on turn, the engine's choice is computed as a Task,
                // started once per turn and polled each frame.
                if (!NetworkHandler.Instance.IsConnected(playerID))
                {
                    if (auto == null)
                    {
                        auto = GameRunner.RunBanpick(Banpick, turns[BanpickOrder].team, turns[BanpickOrder].banpick, false);
                        autoRequestTurn = BanpickOrder;
                    }
                }

                // RequestBanpick may still reject the result; the task is cleared either way, so a
                // new one starts on the next frame while the turn stays open.
                if (auto != null && auto.IsComplete)
                {
                    RequestBanpick(playerID, BanpickOrder, auto.Result);
                    auto = null;
                }
                AutoBanpickTime += Time.deltaTime;
                yield return null;
            }

            if (BanpickOrder < turns.Length - 1)
            {
                RandomSelect();
            }
            auto = null;
        }

        // Copies are stored, so clearing the draft lists at the next game does not alter this
        // game's ban lists.
        Game.BlueBan = new List<string>(BlueBan);
        Game.RedBan = new List<string>(RedBan);

        // Picks are assigned in order: BluePick[i] goes to blueFirst[i]. In the first game
        // FirstPlayer is still empty when each check runs, so every athlete gets true; that lineup
        // is then recorded and gets false in later games.
        for (int i = 0; i < BluePick.Count; i++)
        {
            Game.AddChampion(BluePick[i], TeamType.Blue, blueFirst[i], !FirstPlayer.Contains(blueFirst[i].ID));
            if (BlueMatch + RedMatch == 0)
            {
                FirstPlayer.Add(blueFirst[i].ID);
            }
        }
        for (int i = 0; i < RedPick.Count; i++)
        {
            Game.AddChampion(RedPick[i], TeamType.Red, redFirst[i], !FirstPlayer.Contains(redFirst[i].ID));
            if (BlueMatch + RedMatch == 0)
            {
                FirstPlayer.Add(redFirst[i].ID);
            }
        }
    }

    /// <summary>
    /// Used for a disconnected side: asks the engine for its best athlete–champion assignment and,
    /// slot by slot, sends swap requests through the server bot to move athletes toward it.
    /// </summary>
    private void SwapByAI(TeamType team)
    {
        var today = Store.Global.Get<TodayData>(0);

        var selecteds = Banpick.GetBest(team, false);
        var blueTeam = Store.Global.Get<TeamInfo>((BlueMatch + RedMatch) % 2 == 0 ? BluePlayer : RedPlayer);
        var redTeam = Store.Global.Get<TeamInfo>((BlueMatch + RedMatch) % 2 == 0 ? RedPlayer : BluePlayer);

        var blueFirst = blueTeam.Athletes.Where((a) => a.Belong == AthleteBelong.FirstTeam).ToList();
        var redFirst = redTeam.Athletes.Where((a) => a.Belong == AthleteBelong.FirstTeam).ToList();
        var athletes = team == TeamType.Blue ? blueFirst : redFirst;
        var picks = team == TeamType.Blue ? BluePick : RedPick;

        for (int i = 0; i < today.PlayerCount; i++)
        {
            var targetInfo = selecteds.Find((bi) => bi.Athlete == athletes[i]);

            // If athlete i's preferred champion sits at a later slot j, a swap is requested and
            // the local list is swapped to mirror it, so later slots are compared with the new
            // order. Example: picks [A, B] with athlete 0 preferring B: athletes 0 and 1 are
            // swapped, and athlete 0 now holds slot 1.
            if (targetInfo.Champ.Name != picks[i])
            {
                for (int j = i + 1; j < today.PlayerCount; j++)
                {
                    if (targetInfo.Champ.Name == picks[j])
                    {
                        NetworkHandler.Instance.SendToServerBot(team == TeamType.Blue ? blueTeam.ID : redTeam.ID, new RequestAthleteSwapPacket()
                        {
                            From = athletes[i].ID,
                            To = athletes[j].ID,
                        });

                        var tmp = athletes[i];
                        athletes[i] = athletes[j];
                        athletes[j] = tmp;
                        break;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Waits for both to reach Swap, opens the Ready phase for RequestSwap, lets the engine reorder
    /// any disconnected side, then gives up to 60 seconds to reach Game.
    /// </summary>
    private IEnumerator SwapRoutine()
    {
        yield return ReadyAll(-1, (MatchFlowStep.Swap, 0));
        Phase = MatchPhase.Ready;

        var blueTeam = Store.Global.Get<TeamInfo>((BlueMatch + RedMatch) % 2 == 0 ? BluePlayer : RedPlayer);
        var redTeam = Store.Global.Get<TeamInfo>((BlueMatch + RedMatch) % 2 == 0 ? RedPlayer : BluePlayer);
        var time = 60;
        if (!NetworkHandler.Instance.IsConnected(blueTeam.ID) || !NetworkHandler.Instance.IsConnected(redTeam.ID))
        {
            if (!NetworkHandler.Instance.IsConnected(blueTeam.ID))
            {
                SwapByAI(TeamType.Blue);
            }

            if (!NetworkHandler.Instance.IsConnected(redTeam.ID))
            {
                SwapByAI(TeamType.Red);
            }
        }
        yield return ReadyAll(time, (MatchFlowStep.Game, 0));
    }

    /// <summary>
    /// Starts the simulation through GameRunner.RunGame and relays its frame queue:
    /// MatchStartPacket goes out only once the first frame exists, then frames are sent to both
    /// players one per Unity frame with a running index until the frame flagged IsLast.
    /// </summary>
    private IEnumerator GameRoutine()
    {
        Phase = MatchPhase.InMatch;
        var blueTeam = Store.Global.Get<TeamInfo>((BlueMatch + RedMatch) % 2 == 0 ? BluePlayer : RedPlayer);
        var redTeam = Store.Global.Get<TeamInfo>((BlueMatch + RedMatch) % 2 == 0 ? RedPlayer : BluePlayer);

        Game.SetStrategy(blueTeam.Strategy, redTeam.Strategy);

        var queue = GameRunner.RunGame(Game);

        while (queue.Count == 0)
        {
            yield return null;
        }

        NetworkHandler.Instance.SendToPlayer(BluePlayer, new MatchStartPacket());
        NetworkHandler.Instance.SendToPlayer(RedPlayer, new MatchStartPacket());

        var index = 0;
        while (true)
        {
            if (queue.TryDequeue(out var frame))
            {
                NetworkHandler.Instance.SendToPlayer(BluePlayer, new GameFramePacket()
                {
                    Frame = frame,
                    Index = index,
                });

                NetworkHandler.Instance.SendToPlayer(RedPlayer, new GameFramePacket()
                {
                    Frame = frame,
                    Index = index,
                });

                index++;
                if (frame.IsLast)
                {
                    break;
                }
                yield return null;
            }
            else
            {
                yield return null;
            }
        }
    }

    /// <summary>
    /// Records one finished game. After both reach GameEnd, league matches save per-athlete results
    /// and fans. Side scores are then mapped back to players, and a tied score counts as a red-side
    /// win. Example: in game two (count 1), blue side 10 and red side 7 means RedPlayer played
    /// blue, so RedKill gains 10, BlueKill gains 7 and RedMatch goes up.
    /// </summary>
    private IEnumerator CloseMatchRoutine()
    {
        yield return ReadyAll(-1, (MatchFlowStep.GameEnd, 0));
        Phase = MatchPhase.EndMatch;

        var match = Store.Global.Get<MatchSchedule>(MatchID);

        if (Store.Global.Get<MultiplayData>(0).Type == MultiplayType.League)
        {
            foreach (var champ in Game.FindChampions(null))
            {
                var athlete = Store.Global.Get<Athlete>(champ.Athlete.ID);
                match.ApplyPlayerResult(Game, champ.Stat.Stat, athlete);
                athlete.AddFans(champ.Team == TeamType.Blue ? Game.BlueScore > Game.RedScore : Game.RedScore > Game.BlueScore);
            }
            Game.SaveStat(match);
        }

        if ((BlueMatch + RedMatch) % 2 == 0)
        {
            BlueKill += Game.BlueScore;
            RedKill += Game.RedScore;

            if (Game.BlueScore > Game.RedScore)
            {
                BlueMatch++;
            }
            else
            {
                RedMatch++;
            }
        }
        else
        {
            BlueKill += Game.RedScore;
            RedKill += Game.BlueScore;

            if (Game.BlueScore > Game.RedScore)
            {
                RedMatch++;
            }
            else
            {
                BlueMatch++;
            }
        }

        // The match result is applied once, when either player reaches NeedWin.
        if (BlueMatch == Game.NeedWin || RedMatch == Game.NeedWin)
        {
            match.ApplyMatchResult(BlueMatch, RedMatch, BlueKill, RedKill);
        }

        NetworkHandler.Instance.SendToPlayer(BluePlayer, new MatchGameEndPacket());
        NetworkHandler.Instance.SendToPlayer(RedPlayer, new MatchGameEndPacket());
        Store.Global.AdjustNetwork(0, Game, TeamType.Blue);
        // Between games both clients must confirm Close; after the deciding game the routine
        // returns and MatchRoutine's loop ends.
        if (BlueMatch != Game.NeedWin && RedMatch != Game.NeedWin)
        {
            yield return ReadyAll(-1, (MatchFlowStep.Close, 0));
        }
    }
}

[System.Serializable]
public class MatchFlowProcessPacket : TFMPacket
{
    /// <summary>
    /// Progress marker a client reports; OnMatchFlowProcess passes it to MatchFlowState.Ready.
    /// </summary>
    public (MatchFlowStep step, int wait) Step;
}

/// <summary>
/// Singleton host that starts the match coroutines and routes incoming packets to the right
/// MatchFlowState.
/// </summary>
public class MatchFlowHandler : MonoBehaviour
{
    public static MatchFlowHandler Instance;

    /// <summary>
    /// A second instance destroys its own object, keeping the first as Instance.
    /// </summary>
    public void Awake()
    {
        if (Instance)
        {
            Destroy(gameObject);
            return;
        }
        Instance = this;
        DontDestroyOnLoad(gameObject);
    }

    public List<MatchFlowState> States = new List<MatchFlowState>();

    /// <summary>
    /// A single match uses the schedule with ID 0; otherwise every schedule on today's season and
    /// day gets a state. All coroutines start together on this component.
    /// </summary>
    public void InitMatchFlow()
    {
        if (Store.Global.Get<MultiplayData>(0).Type == MultiplayType.SingleMatch)
        {
            var current = Store.Global.Get<MatchSchedule>(0);
            States.Add(new MatchFlowState()
            {
                MatchID = current.ID,
                BluePlayer = current.BlueTeam.ID,
                RedPlayer = current.RedTeam.ID,
            });
        }
        else
        {
            var today = Store.Global.Get<TodayData>(0);

            foreach (var current in Store.Global.Query<MatchSchedule>(s => s.Date.Season == today.Time.Season && s.Date.Day == today.Time.Day))
            {
                States.Add(new MatchFlowState()
                {
                    MatchID = current.ID,
                    BluePlayer = current.BlueTeam.ID,
                    RedPlayer = current.RedTeam.ID,
                });
            }
        }


        foreach (var state in States)
        {
            StartCoroutine(state.MatchRoutine());
        }
    }

    private void Update()
    {
        // Ended states are dropped each frame, after which their teams' packets find no state.
        States.RemoveAll(s => s.IsEnd);
    }

    public MatchFlowState GetStateByTeam(int team)
    {
        // Returns the first state where the team plays either side, or null if none.
        return States.Find(s => s.BluePlayer == team || s.RedPlayer == team);
    }

    /// <summary>
    /// PlayerIndex is used as the team ID, matching how BluePlayer and RedPlayer are filled.
    /// </summary>
    [SubscribePacket]
    public static void OnMatchFlowProcess(MatchFlowProcessPacket packet)
    {
        Instance.GetStateByTeam(packet.PlayerIndex).Ready(packet.PlayerIndex, packet.Step);
    }

    [SubscribePacket]
    public static void OnRequestSelect(BanPickRequestPacket packet)
    {
        Instance.GetStateByTeam(packet.PlayerIndex).RequestBanpick(packet.PlayerIndex, packet.Step, packet.ChampionID);
    }
}

[System.Serializable]
public class ExpCollectData
{
    public int ID;
    public int Exp;
}

[System.Serializable]
public class MatchStartBanpickPacket : TFMPacket
{
    /// <summary>
    /// Athlete IDs of each side's whole team in roster order.
    /// </summary>
    public List<int> BlueOrder;
    public List<int> RedOrder;
}

[System.Serializable]
public class MatchStartSelectPacket : TFMPacket
{
}

[System.Serializable]
public class MatchEndPacket : TFMPacket
{
}

[System.Serializable]
public class MatchTimePacket : TFMPacket
{
    /// <summary>
    /// Seconds left in the current ReadyAll countdown.
    /// </summary>
    public int Time;
}

[System.Serializable]
public class SwapAthletePacket : TFMPacket
{
    public int From;
    public int To;
}

[System.Serializable]
public class MatchGameEndPacket : TFMPacket
{
}
