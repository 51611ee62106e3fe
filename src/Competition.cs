/*
 * Tracks one season of a competition: per-team standings, per-athlete stat totals, and the
 * ban-pick search depth chosen from level and difficulty. Init seeds a zeroed MatchResult for each
 * team and a PlayerResult for each athlete. After a match, ApplyMatchResult records wins, sets and
 * kills and then pays gold and materials, while ApplyPlayerResult adds each athlete's stats. Every
 * change to standings or player results is broadcast to clients through the network handler. Rank
 * queries count how many entries compare greater, so rank 1 is the top entry by MatchResult,
 * KillCompare or AssistCompare order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

[Serializable]
public class Competition : Savable
{
	/// <summary>
	/// Competition definition; its Level picks the config for ban-pick depth, and GoldBase and
	/// MaterialBase set rewards.
	/// </summary>
	[Reference]
	public CompetitionInfo Info;
	[ReferenceList]
	public List<TeamInfo> Teams;
	/// <summary>
	/// One entry per team, always found by team name key rather than by reference.
	/// </summary>
	public List<MatchResult> MatchResults = new List<MatchResult>();
	/// <summary>
	/// GetPlayerResult and ApplyPlayerResult add entries on demand for athletes that Init did not
	/// seed.
	/// </summary>
	protected List<PlayerResult> PlayerResults = new List<PlayerResult>();
	public int Season;
	public bool IsEnd;
	public bool PlayResult;
	public int EndDay;
	public TeamInfo Winner;
	public TeamInfo Second;

	/// <summary>
	/// With the new AI, Hard adds 3000 and Unfair 6000 to the configured depth, so a depth of 1000
	/// on Hard gives 4000; the classic AI always uses ClassicBanpickDepth.
	/// </summary>
	public int BanpickDepth
	{
		get
		{
			var config = Store.Global.Config.GetCompetitionConfigByLevel(Info.Level);

			if (Store.Global.UseNewAI)
			{
				var depth = config.BanpickDepth;
				var diff = Store.Global.Get<GamePlusData>(0);
				// With no GamePlusData stored, the null difficulty matches neither case and falls
				// through to the normal depth.
				switch (diff?.Difficulty)
				{
					case GameDifficulty.Hard:
						return depth + 3000;
					case GameDifficulty.Unfair:
						return depth + 6000;
				}

				// Only the non-hard path swaps in a tournament's NormalBanpickDepth; Hard and
				// Unfair add to BanpickDepth even for tournaments.
				if (config is TournamentConfig)
					depth = (config as TournamentConfig).NormalBanpickDepth;

				return depth;
			}
			else
			{
				return config.ClassicBanpickDepth;
			}
		}
	}

	/// <summary>
	/// Stores the given list itself rather than a copy, so later changes by the caller show up in
	/// ranks and lookups.
	/// </summary>
	public void ResetPlayerResults(List<PlayerResult> result)
	{
		PlayerResults = result;
	}
	/// <summary>
	/// Matches the athlete by reference and creates and stores an empty entry if none exists, so it
	/// never returns null but can grow the list.
	/// </summary>
	public PlayerResult GetPlayerResult(Athlete athlete)
	{
		var result = PlayerResults.Find(r => r.Athlete == athlete);

		if (result == null)
		{
			result = new PlayerResult() { Athlete = athlete };
			PlayerResults.Add(result);
		}

		return result;
	}

	/// <summary>
	/// By default, athletes whose Team is null are left out; the sort is ascending, so the top
	/// killer ends up last.
	/// </summary>
	public List<PlayerResult> GetKillRankList(bool withRemoved = false)
	{
		var list = PlayerResults.Where(p => p.Athlete.Team != null || withRemoved).ToList();
		list.Sort(new KillCompare());

		return list;
	}

	/// <summary>
	/// Same filter as the kill list; sorted ascending, so the top assister ends up last.
	/// </summary>
	public List<PlayerResult> GetAssistRankList(bool withRemoved = false)
	{
		var list = PlayerResults.Where(p => p.Athlete.Team != null || withRemoved).ToList();
		list.Sort(new AssistCompare());

		return list;
	}

	/// <summary>
	/// Looks up by name key and returns null when the team has no entry.
	/// </summary>
	public MatchResult GetMatchResult(TeamInfo team)
	{
		return MatchResults.Find(r => r.Name == team.NameKey);
	}

	/// <summary>
	/// Rank is 1 plus the number of teams that compare greater, so two teams ahead give rank 3. An
	/// entry compared with itself returns -1 and is not counted. A team with no entry passes null
	/// to CompareTo, which throws.
	/// </summary>
	public virtual int GetRank(TeamInfo team)
	{
		var curMatch = MatchResults.Find(m => m.Name == team.NameKey);
		return 1 + MatchResults.Count(m => m.CompareTo(curMatch) == 1);
	}

	/// <summary>
	/// Goes through GetPlayerResult, so an unknown athlete gets an empty entry before counting;
	/// unlike GetKillRankList, athletes with a null Team still count.
	/// </summary>
	public int GetKillRank(Athlete athlete)
	{
		var playerResult = GetPlayerResult(athlete);
		var comparer = new KillCompare();
		return PlayerResults.Count(r => comparer.Compare(r, playerResult) == 1) + 1;
	}

	public int GetAssistRank(Athlete athlete)
	{
		var playerResult = GetPlayerResult(athlete);
		var comparer = new AssistCompare();
		return PlayerResults.Count(r => comparer.Compare(r, playerResult) == 1) + 1;
	}

	/// <summary>
	/// Appends to the existing lists without clearing them; CompetitionInfo.CreateCompetition runs
	/// it once, right after construction.
	/// </summary>
	public virtual void Init()
	{
		foreach (var team in Teams)
		{
			MatchResults.Add(new MatchResult
			{
				ID = team.ID,
				Name = team.NameKey,
				Win = 0,
				Lose = 0,
				WinSet = 0,
				LoseSet = 0
			});

			foreach (var athlete in team.Athletes)
			{
				PlayerResults.Add(new PlayerResult
				{
					Athlete = athlete,
					Kill = 0,
					Death = 0,
					Assist = 0,
					Deal = 0,
					Heal = 0,
					Tank = 0
				});
			}
		}
	}

	/// <summary>
	/// Returns an empty schedule whatever roundCount is; it is virtual so a subclass can supply
	/// real rounds.
	/// </summary>
	public virtual List<MatchSchedule> CreateSchedule(int roundCount)
	{
		return new List<MatchSchedule>();
	}

	/// <summary>
	/// Records standings before paying rewards; both steps can be overridden.
	/// </summary>
	public virtual void ApplyMatchResult(MatchSchedule schedule, int blueScore, int redScore, int blueKill, int redKill)
	{
		RecordMatchResult(schedule, blueScore, redScore, blueKill, redKill);
		AddGold(schedule);
	}

	protected void RecordMatchResult(MatchSchedule schedule, int blueScore, int redScore, int blueKill, int redKill)
	{
		// A team missing from MatchResults leaves blueTeam or redTeam null, and the increments
		// below then throw.
		var blueTeam = MatchResults.Find(team => team.Name == schedule.BlueTeam.NameKey);
		var redTeam = MatchResults.Find(team => team.Name == schedule.RedTeam.NameKey);

		// Anything other than a blue lead counts as a red win, so 1–1 gives red the win.
		if (blueScore > redScore)
		{
			blueTeam.Win++;
			redTeam.Lose++;
		}
		else
		{
			blueTeam.Lose++;
			redTeam.Win++;
		}

		// Blue winning 2–1 adds 2 to blue's WinSet and 1 to its LoseSet, and the reverse for red.
		blueTeam.WinSet += blueScore;
		blueTeam.LoseSet += redScore;
		redTeam.WinSet += redScore;
		redTeam.LoseSet += blueScore;

		// Each team's deaths are the other team's kills.
		blueTeam.Kill += blueKill;
		blueTeam.Death += redKill;
		redTeam.Kill += redKill;
		redTeam.Death += blueKill;

		// Sends the whole standings list, not just the two changed entries.
		NetworkHandler.Instance.BroadcastToClient(new SyncMatchResultPacket()
		{
			ID = ID,
			Result = MatchResults
		}, false);
	}
	/// <summary>
	/// Only teams with UseKey set are paid: each gets GoldBase added to today's gold, recorded as
	/// LastGetGold, MaterialBase random materials, and then its keep data is broadcast.
	/// </summary>
	protected virtual void AddGold(MatchSchedule schedule)
	{
		if (schedule.BlueTeam.UseKey)
		{
			Store.Global.Get<TodayData>(schedule.BlueTeam.ID).AddGold(Info.GoldBase);
			Store.Global.Get<KeepData>(schedule.BlueTeam.ID).LastGetGold = Info.GoldBase;
			AddMaterials(schedule.BlueTeam.ID, Info.MaterialBase);

			NetworkHandler.Instance.BroadcastToClient<SyncKeepDataPacket>(new SyncKeepDataPacket
			{
				ID = schedule.BlueTeam.ID,
				Data = Store.Global.Get<KeepData>(schedule.BlueTeam.ID)
			}, false);
		}

		if (schedule.RedTeam.UseKey)
		{
			Store.Global.Get<TodayData>(schedule.RedTeam.ID).AddGold(Info.GoldBase);
			Store.Global.Get<KeepData>(schedule.RedTeam.ID).LastGetGold = Info.GoldBase;
			AddMaterials(schedule.RedTeam.ID, Info.MaterialBase);

			NetworkHandler.Instance.BroadcastToClient<SyncKeepDataPacket>(new SyncKeepDataPacket
			{
				ID = schedule.RedTeam.ID,
				Data = Store.Global.Get<KeepData>(schedule.RedTeam.ID)
			}, false);
		}
	}

	/// <summary>
	/// Scatters countSum single materials at random over four kinds; countSum 5 might give [2, 0,
	/// 1, 2]. The draw stays in LastGetMaterials and each count is added to today's data; countSum
	/// of 0 or less leaves all four at zero.
	/// </summary>
	protected void AddMaterials(int index, int countSum)
	{
		var keep = Store.Global.Get<KeepData>(index);
		// Replaced on every call, so LastGetMaterials holds only the latest draw.
		keep.LastGetMaterials = new int[4];

		for (int i = 0; i < countSum; ++i)
			keep.LastGetMaterials[UnityEngine.Random.Range(0, 4)]++;

		for (int i = 0; i < 4; ++i)
			Store.Global.Get<TodayData>(index).AddMaterial(i, keep.LastGetMaterials[i]);
	}

	/// <summary>
	/// Adds one match's stat to both the competition entry and the athlete's own Result, then
	/// broadcasts every player's totals.
	/// </summary>
	public virtual void ApplyPlayerResult(MatchSchedule schedule, Game game, MatchStat stat, Athlete athlete)
	{
		var result = PlayerResults.Find(p => p.Athlete == athlete);

		if (result == null)
		{
			result = new PlayerResult
			{
				Athlete = athlete
			};
			PlayerResults.Add(result);
		}
		// PlayerResult.Add also increments Set, so each call counts as one set played.
		result.Add(stat);
		athlete.Result.Add(stat);

		NetworkHandler.Instance.BroadcastToClient<SyncPlayerResultPacket>(new SyncPlayerResultPacket
		{
			ID = ID,
			Data = PlayerResults.Select(r => new SyncPlayerResultData { ID = r.Athlete.ID, Deal = r.Deal, Tank = r.Tank, Heal = r.Heal, Kill = r.Kill, Assist = r.Assist, Death = r.Death, Set = r.Set }).ToList()
		}, false);
	}

	/// <summary>
	/// Removes every entry for the athlete and then broadcasts the remaining totals.
	/// </summary>
	public virtual void RemovePlayer(Athlete athlete)
	{
		PlayerResults.RemoveAll(p => p.Athlete == athlete);

		NetworkHandler.Instance.BroadcastToClient<SyncPlayerResultPacket>(new SyncPlayerResultPacket
		{
			ID = ID,
			Data = PlayerResults.Select(r => new SyncPlayerResultData { ID = r.Athlete.ID, Deal = r.Deal, Tank = r.Tank, Heal = r.Heal, Kill = r.Kill, Assist = r.Assist, Death = r.Death, Set = r.Set }).ToList()
		}, true);
	}
}

/// <summary>
/// Groups the matches played on one day; LeagueRound.Split produces these.
/// </summary>
internal class DayMatchSchedule
{
	public readonly List<MatchSchedule> Matches = new List<MatchSchedule>();
}
