/*
 * Handles a player's confirmation packets for roster, contract and sponsor news items. Each
 * handler finds that player's TodayData (and TeamInfo where needed) by packet.PlayerIndex, checks
 * that NewsID is in range and points to the right kind of news, then applies the choice and marks
 * the news complete. Roster results are broadcast as one ordered list of athlete IDs. Contract
 * results are broadcast as one salary packet per athlete. Sponsor results are not broadcast here.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Syvovan.UI;
using TFM;

public class NewsSync
{

    [SubscribePacket]
    public static void OnRosterConfirm(RosterConfirmPacket packet)
    {
        TodayData data = Store.Global.Get<TodayData>(packet.PlayerIndex);
        TeamInfo team = Store.Global.Get<TeamInfo>(packet.PlayerIndex);

        // An out-of-range NewsID drops the packet with no change.
        if (packet.NewsID < 0 || packet.NewsID >= data.NewsAll.Count)
        {
            return;
        }

        // The as cast gives null when the entry is another kind of news, so a mismatched ID is
        // ignored too.
        RosterNews news = data.NewsAll[packet.NewsID] as RosterNews;
        if (news == null)
        {
            return;
        }

        // Every athlete not listed in FirstTeam goes to the academy, so an empty FirstTeam list
        // sends the whole roster there.
        foreach (var a in team.Athletes)
        {
            if (packet.FirstTeam.Contains(a.ID))
            {
                a.ChangeBelong(AthleteBelong.FirstTeam);
            }
            else
            {
                a.ChangeBelong(AthleteBelong.Academy);
            }
        }

        // Sorting by Belong groups athletes by their AthleteBelong value, and clients rebuild
        // their list in exactly this order from the broadcast IDs.
        team.Athletes.Sort((a, b) => a.Belong.CompareTo(b.Belong));

        news.IsComplete = true;

        NetworkHandler.Instance.BroadcastToClient<SyncTeamAthletesPacket>(new SyncTeamAthletesPacket()
        {
            ID = packet.PlayerIndex,
            Athletes = team.Athletes.Select(a => a.ID).ToList(),
        });
    }

    [SubscribePacket]
    public static void OnContractConfirm(ContractConfirmPacket packet)
    {
        TodayData data = Store.Global.Get<TodayData>(packet.PlayerIndex);
        TeamInfo team = Store.Global.Get<TeamInfo>(packet.PlayerIndex);

        if (packet.NewsID < 0 || packet.NewsID >= data.NewsAll.Count)
        {
            return;
        }

        ContractNews news = data.NewsAll[packet.NewsID] as ContractNews;
        if (news == null || news.IsComplete)
        {
            return;
        }

        // Every athlete must be answered: Ok and Cancel together need at least as many entries as
        // the team has athletes.
        if (packet.Ok.Count + packet.Cancel.Count < team.Athletes.Count)
        {
            return;
        }

        // Any ID not on this team rejects the packet, so the Find calls in the cost sum below
        // always match an athlete.
        if (!packet.Ok.All(x => team.Athletes.Find(ai => ai.ID == x) != null) || !packet.Cancel.All(x => team.Athletes.Find(ai => ai.ID == x) != null))
        {
            return;
        }

        // Cost is the sum of NextSalary over renewed athletes; e.g. two athletes at 300 and 200
        // need Gold of at least 500, otherwise nothing changes.
        int cost = packet.Ok.Sum(id => team.Athletes.Find(a => a.ID == id).NextSalary);
        if (data.Gold < cost)
        {
            return;
        }

        news.Ok = packet.Ok;
        news.Cancel = packet.Cancel;

        news.IsComplete = true;

        data.AddGold(-cost);

        // ToList collects the leaving athletes first, so RemoveAthlete can change team.Athletes
        // while the loop runs.
        foreach (var leave in team.Athletes.Where(a => packet.Cancel.Contains(a.ID)).ToList())
        {
            team.RemoveAthlete(leave);
        }

        // Remaining athletes move on to their next salary, and each new salary goes to clients in
        // its own packet.
        foreach (Athlete athlete in team.Athletes)
        {
            athlete.Salary = athlete.NextSalary;
            NetworkHandler.Instance.BroadcastToClient<SyncAthleteSalaryPacket>(new SyncAthleteSalaryPacket()
            {
                ID = athlete.ID,
                Salary = athlete.Salary,
            });
        }
    }

    [SubscribePacket]
    public static void OnSponserConfirm(SponserConfirmPacket packet)
    {
        TodayData data = Store.Global.Get<TodayData>(packet.PlayerIndex);

        if (packet.NewsID < 0 || packet.NewsID >= data.NewsAll.Count)
        {
            return;
        }

        SponserNews news = data.NewsAll[packet.NewsID] as SponserNews;
        if (news == null || packet.Selected == null)
        {
            return;
        }

        // The set exposes repeats, because its count is smaller than the list's whenever an index
        // appears twice.
        HashSet<int> hash = new HashSet<int>(packet.Selected);

        // Rejects any index outside news.Sponsers and any repeated index.
        if (packet.Selected.Any(s => s < 0 || s >= news.Sponsers.Count) || hash.Count != packet.Selected.Count)
        {
            return;
        }

        // Only the first SponserLimit picks are kept, in the player's order; e.g. limit 2 with
        // picks [3,0,5] keeps sponsors 3 and 0.
        data.Sponsers = packet.Selected.Take(data.Facility.SponserLimit).Select(s => news.Sponsers[s]).ToList();
        news.IsComplete = true;
    }
}
