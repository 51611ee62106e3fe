/*
 * Replaces a team's athlete list with the broadcast IDs, in order, and points each athlete's Team
 * back at that team.
 */
using TFM;

public class TeamInfoSync
{
    [SubscribePacket]
    public static void OnSyncTeamAthletes(SyncTeamAthletesPacket packet)
    {
        TeamInfo team = Store.Global.Get<TeamInfo>(packet.ID);
        team.Athletes.Clear();
        foreach (int aid in packet.Athletes)
        {
            Athlete athlete = Store.Global.Get<Athlete>(aid);
            athlete.Team = team;
            team.Athletes.Add(athlete);
        }
    }
}
