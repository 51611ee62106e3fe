/*
 * Computes the outcome of a streaming session and applies it to game state. CreateResult rolls
 * success against the chosen probability and generates timed donations for the live phase and the
 * after phase. It also adds fans and gold to the athlete's team, uses up one activity and
 * broadcasts the new values to clients. OnStreamingStart is the packet entry point; it checks team
 * ownership and remaining activities before calling CreateResult.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class StreamingHandler
{
	/// <summary>
	/// Rolls once at each 0.1-second tick strictly below time and returns the donations that hit.
	/// For time 2.4 that is about 23 independent rolls, each drawing its gold from the league
	/// level's reward range.
	/// </summary>
	static private List<Donation> CreateDonation(float time, Athlete athlete)
	{
		var list = new List<Donation>();
		var config = Store.Global.Config.Streaming;
		float t = 0.0f;
		int level = Store.Global.Get<TeamInfo>(athlete.Team.ID).Participating.Info.Level;
		var reward = config.DonationReward[level];
		while (true)
		{
			t += 0.1f;
			if (t >= time)
				break;

			// The chance per tick is 0.09 plus the coefficient times the square root of
			// Entertainer. For example, a coefficient of 0.01 with Entertainer 25 gives 0.09 +
			// 0.05 = 0.14.
			float prob = config.EntertainerDonationCoef * Mathf.Sqrt((float)athlete.Entertainer);
			if (Random.Range(0.0f, 1.0f) <= 0.09f + prob)
			{
				int gold = reward.RandomInt(new UnityRandom());
				list.Add(new Donation { Gold = gold, Timing = t });
			}
		}
		return list;
	}

	static public StreamingResult CreateResult(int athlete, int prob)
	{
		var athleteData = Store.Global.Get<Athlete>(athlete);
		var reward = Store.Global.Config.Streaming.GetReward(athleteData.Team.ID, athleteData, prob);
		var teamInfo = Store.Global.Get<TeamInfo>(athleteData.Team.ID);
		// Fan gain multiplies the league level's streaming fan rate by sqrt(Entertainer) and a
		// random factor between 0.9 and 1.1. The team gets these fans whether or not the stream
		// succeeds.
		float fanInc = Store.Global.Config.GetCompetitionConfigByLevel(teamInfo.Participating.Info.Level).FanIncStreaming * Mathf.Sqrt(athleteData.Entertainer) * Random.Range(0.9f, 1.1f);
		var streamingResult = new StreamingResult
		{
			Success = Random.Range(0, 100) < prob,
			Donations = CreateDonation(2.4f, athleteData),
			AfterDonations = CreateDonation(0.9f, athleteData),
			Fan = Mathf.RoundToInt(fanInc),
		};
		// Reward stays 0 on failure, so only the donations add gold in that case.
		if (streamingResult.Success)
		{
			int value = reward.RandomInt();
			streamingResult.Reward = value;
		}

		athleteData.PlayStreaming = true;
		athleteData.Fan += streamingResult.Fan;
		NetworkHandler.Instance.BroadcastToClient<SyncAthleteFanPacket>(new SyncAthleteFanPacket { ID = athleteData.ID, Fan = athleteData.Fan });

		var gold = streamingResult.Reward + streamingResult.Donations.Aggregate(0, (a,b) => a + b.Gold) + streamingResult.AfterDonations.Aggregate(0, (a, b) => a + b.Gold);
		var todayData = Store.Global.Get<TodayData>(athleteData.Team.ID);
		todayData.AddGold(gold);
		todayData.RemainActivity--;
		todayData.StreamingCount++;
		NetworkHandler.Instance.BroadcastToClient<SyncDailyActionPacket>(new SyncDailyActionPacket()
		{
			ID = todayData.ID,
			RemainActivity = todayData.RemainActivity,
			RemainSimulation = todayData.RemainSimulation,
			StreamingCount = todayData.StreamingCount,
		});
		return streamingResult;
	}

	[SubscribePacket]
	static public void OnStreamingStart(StreamingStartPacket packet)
	{
		if (Store.Global.Get<Athlete>(packet.Athlete)?.Team?.ID != packet.PlayerIndex
			|| (Store.Global.Get<TodayData>(packet.PlayerIndex)?.RemainActivity ?? 0) <= 0)
		{
			NetworkHandler.Instance.SendToPlayer<StreamingResultPacket>(packet.PlayerIndex, new StreamingResultPacket
			{
				Result = new StreamingResult
				{
					AfterDonations = new List<Donation>(),
					Donations = new List<Donation>(),
					Fan = 0,
					Reward = 10,
					Success = true,
				}
			});
			return;
		}

		var result = CreateResult(packet.Athlete, Mathf.Clamp(packet.Prob, 1, 100));
		NetworkHandler.Instance.SendToPlayer<StreamingResultPacket>(packet.PlayerIndex, new StreamingResultPacket
		{
			Result = result
		});
	}
}
