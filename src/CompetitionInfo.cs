/*
 * Serializable definition of a competition that holds its level, rewards and team list, and builds
 * a season's Competition from them.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class CompetitionInfo : Savable
{
	public string Name;
	public int Symbol;
	public int Level;
	public int MaxFirstCount;
	public int GoldBase;
	public int MaterialBase;
	public RangeInfo Sponser;
	[ReferenceList]
	public List<TeamInfo> Teams;

	/// <summary>
	/// Copies the team list so later changes to the competition's list leave this definition's list
	/// alone, then runs Init to seed standings and player results.
	/// </summary>
	public virtual Competition CreateCompetition(int season)
	{
		var comp = new Competition
		{
			Info = this,
			Teams = new List<TeamInfo>(Teams),
			Season = season
		};
		comp.Init();

		return comp;
	}
}
