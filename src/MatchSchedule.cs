/*
 * A saved schedule entry for one match between two teams, linked to a competition, with its
 * result. IsPlaying is set only by ApplyMatchResult and marks that a result exists; Winner and
 * Loser return null until then. ApplyMatchResult records scores once, sends them to clients and
 * publishes events. It then forwards the result to Competition, which PracticeMatchSchedule leaves
 * null. The implicit conversion flattens team and competition references to IDs for
 * MatchScheduleData.
 */
using System;
using System.Collections.Generic;
using System.Linq;
[Serializable]
public class MatchSchedule : Savable
{
	public int Round;
	[Reference] public TeamInfo BlueTeam;
	[Reference] public TeamInfo RedTeam;
	public SeasonTime Date;
	[Reference] public Competition Competition;
	public int PlayerCount;

	public bool IsPlaying;
	public bool IsNotified;

	public int NeedWin;
	public int BlueScore;
	public int RedScore;
	public int BlueKill;
	public int RedKill;

	public string MatchInfoKey;
	public Dictionary<string, string> MatchInfoParams;
	public float Progress;

	public EventMatchData EventMatch;

	/// <summary>
	/// Rebuilt from the key and parameters on every access.
	/// </summary>
	public string MatchInfo => new I18nString(MatchInfoKey, I18n.Info.Table).Build(MatchInfoParams);

	/// <summary>
	/// A missing team or competition becomes ID -1. The date is rebuilt from its season and day,
	/// while the parameter dictionary is passed on as the same object.
	/// </summary>
	public static implicit operator MatchScheduleData(MatchSchedule d) =>
		new MatchScheduleData()
		{
			Round = d.Round,
			Date = new SeasonTime(d.Date.Season, d.Date.Day),
			MatchInfoKey = d.MatchInfoKey,
			MatchInfoParams = d.MatchInfoParams,
			BlueTeam = d.BlueTeam?.ID ?? -1,
			RedTeam = d.RedTeam?.ID ?? -1,
			PlayerCount = d.PlayerCount,
			NeedWin = d.NeedWin,
			Competition = d.Competition?.ID ?? -1,
		};

	public TeamInfo Winner
	{
		get
		{
			if (!IsPlaying)
				return null;

			// Equal scores fall to RedTeam here and in Loser.
			if (BlueScore > RedScore)
				return BlueTeam;
			else
				return RedTeam;
		}
	}
	public TeamInfo Loser
	{
		get
		{
			if (!IsPlaying)
				return null;

			if (BlueScore < RedScore)
				return BlueTeam;
			else
				return RedTeam;
		}
	}

	/// <summary>
	/// Swaps the two sides but leaves scores, IsPlaying, kills, Progress and EventMatch at their
	/// defaults. MatchInfoParams refers to the same dictionary.
	/// </summary>
	public MatchSchedule Invert()
	{
		return new MatchSchedule()
		{
			Round = Round,
			BlueTeam = RedTeam,
			RedTeam = BlueTeam,
			Date = Date,
			NeedWin = NeedWin,
			PlayerCount = PlayerCount,
			Competition = Competition,
			MatchInfoKey = MatchInfoKey,
			MatchInfoParams = MatchInfoParams,
		};
	}

	public void ApplyMatchResult(int blueScore, int redScore, int blueKill, int redKill)
	{
		// A second call for the same schedule is ignored, so clients and the competition see one
		// result.
		if (IsPlaying)
			return;

		IsPlaying = true;
		Progress = 1;
		BlueScore = blueScore;
		RedScore = redScore;
		BlueKill = blueKill;
		RedKill = redKill;

		NetworkHandler.Instance.BroadcastToClient<SyncMatchScheduleResultPacket>(new SyncMatchScheduleResultPacket()
		{
			ID = ID,
			BlueScore = BlueScore,
			RedScore = RedScore,
			BlueKill = BlueKill,
			RedKill = RedKill
		}, false);

		// Team ID 0 is the team PracticeMatchSchedule reads as the own team. When it plays, the
		// IDs of every GameStat tied to this schedule are published.
		if (BlueTeam?.ID == 0 || RedTeam?.ID == 0)
		{
			var games = Store.Global.Query<GameStat>(g => g.Schedule == this);
			EventHandler.Publish(new MatchGameSetEvent()
			{
				GameStatIDs = games.Select(s => s.ID).ToList()
			});
		}

		// Matches without a competition stop after the broadcast and publish no win event.
		if (Competition == null)
			return;


		// A draw publishes no MatchWinEvent but is still passed to the competition.
		if (blueScore > redScore)
		{
			EventHandler.Publish(new MatchWinEvent()
			{
				MyTeam = BlueTeam.ID,
				MySet = blueScore,
				EnemySet = redScore,
			});
		}

		if (redScore > blueScore)
		{
			EventHandler.Publish(new MatchWinEvent()
			{
				MyTeam = RedTeam.ID,
				MySet = redScore,
				EnemySet = blueScore,
			});
		}

		Competition.ApplyMatchResult(this, blueScore, redScore, blueKill, redKill);
	}
	
	public void ApplyPlayerResult(Game game, MatchStat stat, Athlete athlete)
	{
		// Player results of a match without a competition are dropped.
		if (Competition == null)
			return;

		Competition.ApplyPlayerResult(this, game, stat, athlete);
	}

	public override string ToString()
	{
		return $"{BlueTeam.ID} vs {RedTeam.ID}";
	}
}
