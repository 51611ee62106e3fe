/*
 * Definition variant whose CreateCompetition builds a League, copying the team list and running
 * Init before returning it.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class LeagueInfo : CompetitionInfo
{
	public override Competition CreateCompetition(int season)
	{
		var comp = new League
		{
			Info = this,
			Teams = new List<TeamInfo>(Teams),
			Season = season
		};

		comp.Init();
		return comp;
	}
}
