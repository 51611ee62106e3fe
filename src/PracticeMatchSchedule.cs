/*
 * A practice match: the given opponent plays blue and the TeamInfo stored under id 0 plays red.
 * Two players take part, one win decides it, and there is no competition, so results go to no
 * competition.
 */
using System;
[Serializable]
public class PracticeMatchSchedule : MatchSchedule
{
	public PracticeMatchSchedule(SeasonTime date, TeamInfo enemy)
	{
		Date = date;
		var team = Store.Global.Get<TeamInfo>(0);
		BlueTeam = enemy;
		RedTeam = team;
		PlayerCount = 2;
		NeedWin = 1;
		Competition = null;
		MatchInfoKey = "";
	}
}
