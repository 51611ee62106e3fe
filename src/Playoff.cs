/*
 * Serializable holder for a playoff's teams, final ranking order and match schedules, with no
 * behaviour of its own.
 */
using System.Collections.Generic;

[System.Serializable]
public class Playoff
{
	public List<TeamInfo> Teams;
	public List<TeamInfo> ResultRank;
	public List<MatchSchedule> Schedules;
}
