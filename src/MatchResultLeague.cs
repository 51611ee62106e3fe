/*
 * Builds the league results screen: today's matches, the reward counters, and a standings table
 * that animates from before today to after. Init lists the matches of the player's competition for
 * today, starts the rewards, and runs two coroutines side by side. PlayRanksAni rebuilds the old
 * standings by undoing today's matches on cloned results. It flips every row and refills the rows
 * with the new standings, then slides them into their new order.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Syvovan.UI;

public class MatchResultLeague : MonoBehaviour
{
    public Text Round;
    public RectTransform MatchView;
    public GameObject MatchPrefab;
    public RectTransform RankView;
    public GameObject RankPrefab;
    public MatchResultReward Rewards;
    /// <summary>
    /// Rows in their original, pre-today order; the slide uses each entry's current position as the
    /// target slot for that index.
    /// </summary>
    readonly List<GameObject> Ranks = new List<GameObject>();

    public void Init()
    {
        var today = Store.Global.Get<TodayData>(NetworkHandler.PlayerIndex);
        var team = Store.Global.Get<TeamInfo>(NetworkHandler.PlayerIndex);

        GetComponent<UIElement>().TriggerFocus();

        List<MatchSchedule> matchs = Store.Global.Query<MatchSchedule>(m =>
        {
            return m.Competition == team.Participating && m.Date.Season == today.Time.Season && m.Date.Day == today.Time.Day;
        });

        // The round label is read from the first match, so today's query must return at least one
        // match.
        Round.text = $"(Round {matchs[0].Round})";

        foreach (MatchSchedule schedule in matchs)
        {
            GameObject item = Instantiate(MatchPrefab);
            item.GetComponent<MatchResultItem>().Init(schedule);
            item.transform.SetParent(MatchView, false);
        }

        Rewards.Run();

        StartCoroutine(PlayMatchesAni());
        StartCoroutine(PlayRanksAni(matchs));
    }

    IEnumerator PlayRanksAni(List<MatchSchedule> schedules)
    {
        League league = Store.Global.Get<TeamInfo>(NetworkHandler.PlayerIndex).Participating as League;
        RankView.sizeDelta = new Vector2(RankView.sizeDelta.x, 0);

        // Results are cloned so that undoing today's matches does not change the live league data.
        List<MatchResult> rank = league.MatchResults.Select(v => v.Clone() as MatchResult).ToList();
        foreach (MatchSchedule s in schedules)
        {
            RevertMatch(rank, s);
        }

        // Sort then Reverse puts the largest result by CompareTo first.
        rank.Sort();
        rank.Reverse();

        int nowrank = 1;
        MatchResult preResult = null;
        List<GameObject> others = new List<GameObject>();
        GameObject playerSlot = null;
        Dictionary<TeamInfo, int> preRank = new Dictionary<TeamInfo, int>();
        foreach (MatchResult result in rank)
        {
            TeamInfo team = league.Teams.Find(t => t.NameKey == result.Name);
            // Ranks are dense and shared on ties: rank goes up by one only when a result compares
            // lower than the previous one, so A > B = C > D gives 1, 2, 2, 3.
            if (preResult != null && result.CompareTo(preResult) < 0)
                nowrank++;
            preRank.Add(team, nowrank);
            GameObject item = Instantiate(RankPrefab);
            item.GetComponent<MatchRankTeam>().Init(0, nowrank, result, team);
            item.transform.SetParent(RankView, false);
            Ranks.Add(item);

            // The player's row is kept apart; the other rows are reused in list order for the new
            // standings.
            if (team.ID != NetworkHandler.PlayerIndex)
                others.Add(item);
            else
                playerSlot = item;

            preResult = result;
        }

        // The 0.7 second delay and 0.5 second growth match the timing in PlayMatchesAni, so both
        // panels open together.
        yield return new WaitForSeconds(0.7f);
        yield return UIAnimations.Ease(0, 200, EasingFunction.Ease.EaseOutQuart, 0.5f, (h) =>
        {
            RankView.sizeDelta = new Vector2(RankView.sizeDelta.x, h);
        });

        yield return new WaitForSeconds(0.5f);

        foreach (var item in Ranks)
            item.GetComponent<MatchRankTeam>().RunFlip(1);

        // The flips run for one second, so after this half-second wait every row is edge-on when
        // its text is replaced.
        yield return new WaitForSeconds(0.5f);

        // This list holds the live results rather than clones, so it reflects today's matches.
        List<MatchResult> newRank = new List<MatchResult>(league.MatchResults);
        newRank.Sort();
        newRank.Reverse();

        nowrank = 1;
        preResult = null;
        int otherIndex = 0;

        // The layout group is turned off so it does not override the positions set by the slide
        // below.
        RankView.GetComponent<VerticalLayoutGroup>().enabled = false;

        for (int i = 0; i < newRank.Count; i++)
        {
            var result = newRank[i];
            TeamInfo team = league.Teams.Find(t => t.NameKey == result.Name);
            if (preResult != null && result.CompareTo(preResult) < 0)
                nowrank++;
            preResult = result;
            int preR = preRank[team];
            if (team.ID == NetworkHandler.PlayerIndex)
            {
                playerSlot.GetComponent<MatchRankTeam>().Init(i, nowrank, result, team);
                playerSlot.GetComponent<MatchRankTeam>().ViewDelta(nowrank - preR);
            }
            else
            {
                // New rows fill the non-player slots in order, so only the player's row and the
                // rows it passes actually change position.
                others[otherIndex].GetComponent<MatchRankTeam>().Init(i, nowrank, result, team);
                others[otherIndex].GetComponent<MatchRankTeam>().ViewDelta(nowrank - preR);
                otherIndex++;
            }
        }

        yield return new WaitForSeconds(0.7f);
        foreach (var item in Ranks)
        {
            var mr = item.GetComponent<MatchRankTeam>();
            // Each row slides to the y of the slot at its new index. If the player was third and
            // is now first, the player's row takes slot 0, the old first row takes slot 1, the old
            // second row takes slot 2, and rows below stay put.
            mr.MoveTo(Ranks[mr.Index].GetComponent<RectTransform>().anchoredPosition.y, .8f);
        }
    }

    IEnumerator PlayMatchesAni()
    {
        MatchView.sizeDelta = new Vector2(MatchView.sizeDelta.x, 0);
        yield return new WaitForSeconds(0.7f);
        yield return UIAnimations.Ease(0, 125, EasingFunction.Ease.EaseOutQuart, 0.5f, (h) =>
        {
            MatchView.sizeDelta = new Vector2(MatchView.sizeDelta.x, h);
        });
    }

    void RevertMatch(List<MatchResult> results, MatchSchedule s)
    {
        // Only matches with IsPlaying set are undone.
        if (!s.IsPlaying)
            return;

        MatchResult blueR = results.Find(team => team.Name == s.BlueTeam.NameKey);
        MatchResult redR = results.Find(team => team.Name == s.RedTeam.NameKey);

        // A tie counts as a red win here, since blue wins only with a strictly higher score.
        if (s.BlueScore > s.RedScore)
        {
            blueR.Win--;
            redR.Lose--;
        }
        else
        {
            blueR.Lose--;
            redR.Win--;
        }

        // Blue winning 2-1 undoes a blue win and a red loss, blue sets 2 won and 1 lost, and red
        // sets 1 won and 2 lost. Each side's deaths are the opponent's kills.
        blueR.WinSet -= s.BlueScore;
        blueR.LoseSet -= s.RedScore;

        redR.WinSet -= s.RedScore;
        redR.LoseSet -= s.BlueScore;

        blueR.Kill -= s.BlueKill;
        blueR.Death -= s.RedKill;

        redR.Kill -= s.RedKill;
        redR.Death -= s.BlueKill;
    }
}
