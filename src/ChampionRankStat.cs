/*
 * Keeps per-champion totals over game records and derives rates from them. Add is called once per
 * GameStat. Every call counts a game. Bans are counted whenever the name appears in either ban
 * list. Picks, wins and kill, death, assist, damage, tank and heal totals change only when the
 * champion was picked, and, if an athlete is set, only when that athlete played it. Each rate
 * property returns 0 instead of dividing by a zero count.
 */
using System;
[Serializable]
public class ChampionRankStat
{
	/// <summary>
	/// When null, picks by any player are counted; MetaReportNews builds its stats this way.
	/// </summary>
	private Athlete Athlete;
	public string Name;
	public int GameCount;
	public int PickCount;
	public int BanCount;
	public int WinCount;
	public int Kill;
	public int Death;
	public int Assist;
	public int Deal;
	public int Heal;
	public int Tank;
	public ChampionRankStat(Athlete athlete, string name)
	{
		Athlete = athlete;
		Name = name;
		GameCount = 0;
		PickCount = 0;
		BanCount = 0;
		WinCount = 0;
		Kill = 0;
		Death = 0;
		Assist = 0;
		Deal = 0;
		Heal = 0;
		Tank = 0;
	}
	public int LoseCount => PickCount - WinCount;
	public float WinRate
	{
		get
		{
			if (PickCount == 0)
				return 0;

			return (float)WinCount / PickCount;
		}
	}
	public float PickRate
	{
		get
		{
			if (GameCount == 0)
				return 0;

			return (float)PickCount / GameCount;
		}
	}
	public float BanRate
	{
		get
		{
			if (GameCount == 0)
				return 0;

			return (float)BanCount / GameCount;
		}
	}
	public float BanpickRate
	{
		get
		{
			if (GameCount == 0)
				return 0;

			return (float)(BanCount  + PickCount) / GameCount;
		}
	}
	public float Rate
	{
		get
		{
			// With no deaths the sum is scaled by 1.2 instead of divided: 5 kills and 3 assists
			// with 0 deaths gives 9.6.
			float k = Kill + Assist;
			if (Death == 0)
				return k * 1.2f;

			return k / Death;
		}
	}
	public float AverDeal
	{
		get
		{
			if (PickCount == 0)
				return 0;

			// The total is divided by 10 and then by picks, so 3000 damage over 3 picks gives 100.
			return Deal / 10f / PickCount;
		}
	}
	public float AverTank
	{
		get
		{
			if (PickCount == 0)
				return 0;

			return Tank / 10f / PickCount;
		}
	}
	public float AverHeal
	{
		get
		{
			if (PickCount == 0)
				return 0;

			return Heal / 10f / PickCount;
		}
	}
	public void Add(GameStat stat)
	{
		GameCount += 1;
		if (stat.BlueBan.Contains(Name) || stat.RedBan.Contains(Name))
		{
			BanCount += 1;
		}

		if (!stat.BluePick.Contains(Name) && !stat.RedPick.Contains(Name))
			return;

		// Takes this champion's entry from the game's per-champion list; it supplies the athlete
		// check and every total added below.
		var m = stat.ChampStat.Find(s => s.Stat.Champion == Name);
		if(Athlete != null)
		{
			// A pick by a different athlete returns here, after GameCount and BanCount have
			// already been raised.
			if (m.Athlete != Athlete)
				return;
		}


		PickCount += 1;


		// A win means the champion sat on the side named as WinTeam.
		if ((stat.BluePick.Contains(Name) && stat.WinTeam == TeamType.Blue) ||
			(stat.RedPick.Contains(Name) && stat.WinTeam == TeamType.Red))
		{
			WinCount += 1;
		}

		Kill += m.Stat.Kill;
		Death += m.Stat.Death;
		Assist += m.Stat.Assist;
		Tank += m.Stat.Tanking;
		Deal += m.Stat.Dealing;
		Heal += m.Stat.Healing;
	}
}
