/*
 * Holds one round of league matches, can build a mirrored round, and splits a round into two match
 * days.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text;

internal class LeagueRound
{
	public readonly List<MatchSchedule> Matches;
	public LeagueRound(List<MatchSchedule> Matches)
	{
		this.Matches = Matches;
	}
	/// <summary>
	/// Returns a new round built from each match's Invert result.
	/// </summary>
	public LeagueRound Invert()
	{
		return new LeagueRound(Matches.Select(m => m.Invert()).ToList());
	}

	/// <summary>
	/// Five matches split into days of 2 and 3; any other count splits 2 and 2, so only the first
	/// four are placed and fewer than four throws an index error.
	/// </summary>
	public List<DayMatchSchedule> Split()
	{
		if (Matches.Count == 5)
		{
			return Split(new[] { 2, 3 });
		}

		return Split(new[] { 2, 2 });
	}

	/// <summary>
	/// Takes consecutive runs: with {2, 3}, day one gets matches 0–1 and day two gets matches 2–4.
	/// </summary>
	private List<DayMatchSchedule> Split(int[] counts)
	{
		var index = 0;
		var result = new List<DayMatchSchedule>();

		foreach (var count in counts)
		{
			var day = new DayMatchSchedule();

			for (var i = index; i < index + count; ++i)
			{
				day.Matches.Add(Matches[i]);
			}

			index += count;
			result.Add(day);
		}

		return result;
	}
	/// <summary>
	/// One line per match followed by a separator line.
	/// </summary>
	public override string ToString()
	{
		StringBuilder builder = new StringBuilder();

		foreach (var r in Matches)
			builder.AppendLine(r.ToString());

		builder.AppendLine("====================");
		return builder.ToString();
	}
}
