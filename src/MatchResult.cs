/*
 * Standings row for one team, cloned field by field and ordered by wins, set difference, kill
 * difference, kills and then ID.
 */
using System;

[Serializable]
public class MatchResult : IComparable, ICloneable
{
	public string Name;
	public int ID;
	public int Win;
	public int Lose;
	public int WinSet;
	public int LoseSet;

	public int Kill;
	public int Death;

	public object Clone()
	{
		return new MatchResult
		{
			Name = Name,
			ID = ID,
			Win = Win,
			Lose = Lose,
			WinSet = WinSet,
			LoseSet = LoseSet,
			Kill = Kill,
			Death = Death
		};
	}

	/// <summary>
	/// Returns 1 when this team ranks higher and never returns 0: on a full tie the lower ID ranks
	/// higher, and an entry compared with itself returns -1. Anything other than a MatchResult,
	/// null included, throws.
	/// </summary>
	public int CompareTo(object obj)
	{
		if (!(obj is MatchResult team))
			throw new InvalidOperationException();

		if (Win < team.Win)
			return -1;
		else if (Win > team.Win)
			return 1;

		// With equal wins, sets of 5–3 (+2) beat 6–5 (+1).
		if (WinSet - LoseSet < team.WinSet - team.LoseSet)
			return -1;
		else if (WinSet - LoseSet > team.WinSet - team.LoseSet)
			return 1;

		if (Kill - Death < team.Kill - team.Death)
			return -1;
		else if (Kill - Death > team.Kill - team.Death)
			return 1;

		if (Kill < team.Kill)
			return -1;
		else if (Kill > team.Kill)
			return 1;

		if (ID < team.ID)
			return 1;
		else
			return -1;
	}
}
