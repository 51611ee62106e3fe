/*
 * Renders the event-match offer in a news item and applies the player's choice. While the offer is
 * open, InitInternal fills four buttons and a description list. OnSelect writes the choice back
 * into the shared news data. If an event is chosen, it queues a roster news item, books five event
 * matches on free days and marks the day after them. It then calls InitInternal again, so the same
 * view redraws itself in its completed state.
 */
using Syvovan.UI;
using System.Collections.Generic;
using System.Text;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Ver2;

public class EventMatchRequestNewsView : NewsContents
{
    public GameObject Container;
    public Text AfterDesc;
    public I18nLabel Selected;
    public List<Text> Buttons;

    [System.NonSerialized]
    private EventMatchRequestNews Data;

    protected override void InitInternal(News news)
    {
        Data = news as EventMatchRequestNews;

        // An open offer expects at least three Matches and four Buttons; the fourth button is
        // always the decline option.
        if (!Data.IsComplete)
        {
            for (int i = 0; i < 3; i++)
            {
                Buttons[i].text = Data.Matches[i].GetTitle();
            }

            Buttons[3].text = I18n.Info.Table.Get("news.event_match_request.no_select");

            var sb = new StringBuilder();
            // Builds one "* title: desc" line per offered match, in the same order as the buttons.
            for (int i = 0; i < 3; i++)
            {
                sb.AppendLine("* " + Data.Matches[i].GetTitle() + ": " + Data.Matches[i].GetDesc());
            }
            AfterDesc.text = sb.ToString();
        }
        else
        {
            // Once completed, the choice buttons and description are hidden and only the Selected
            // label shows the outcome.
            Container.gameObject.SetActive(false);
            AfterDesc.gameObject.SetActive(false);

            Selected.gameObject.SetActive(true);
            // Index 3 is the decline button filled above, so it has no entry in Matches to look
            // up.
            if(Data.Selected == 3)
            {
                Selected.text = "news.event_match_request.no_event";
            }
            else
            {
                Selected.text = "news.event_match_request.yes_event";
                Selected.SetBuildParam(new System.Collections.Generic.Dictionary<string, string>()
                {
                    { "match", Data.Matches[Data.Selected].GetTitle() }
                });
            }
        }
    }

    /// <summary>
    /// Button handler: index 0 to 2 picks that match, 3 declines; after it runs, the news is
    /// complete and re-rendered.
    /// </summary>
    public void OnSelect(int index)
    {
        Data.Selected = index;
        Data.IsComplete = true;

        var today = Store.Global.Get<TodayData>(0);
        var playerTeam = Store.Global.Get<TeamInfo>(0);

        if (index == 3)
        {
            // Declining sets EventLast to 0; no schedules or day marks are added.
            today.EventLast = 0;
        }
        else
        {
            // Worked values: PlayerCount 3 gives nextWeek 4, while PlayerCount 4 is bumped twice
            // and gives 6.
            var nextWeek = today.PlayerCount + 1;
            if(today.PlayerCount == 4)
            {
                nextWeek += 1;
            }

            today.AddNews(new RosterNews(today.Time, "", today.Time.Season, today.PlayerCount, nextWeek, "event_match", playerTeam.Athletes));

            var curSeason = Store.Global.QuerySingle<Competition>(x => x.Season == today.Time.Season && x is League && x.Teams.Contains(playerTeam));
            var worlds = Store.Global.QuerySingle<Competition>(x => x is Tournament && x.Season == today.Time.Season);

            // Possible opponents are the other teams of the player's league this season that are
            // not in the season's tournament.
            var opponents = curSeason.Teams.Where(t => t != playerTeam && !worlds.Teams.Contains(t)).ToList();
            int startDate = today.Time.Day + 1;

            // Books five rounds on successive usable days, starting the day after today.
            for (int opponent = 0; opponent < 5; ++opponent)
            {
                // Days whose low three bits equal 3 are skipped, so a match never lands on them.
                while ((today.Days[startDate] & 7) == 3)
                    ++startDate;

                today.Days[startDate] = 2;

                // Re-reads team 0, the same record as playerTeam, then swaps sides on a coin flip
                // (Range(0, 2) yields 0 or 1) so the player is blue or red.
                var me = Store.Global.Get<TeamInfo>(0);
                // Each round draws again from the unchanged list, so the same opponent can come up
                // in more than one round.
                var other = opponents.RandomSelect(default(UnityRandom));
                if (UnityEngine.Random.Range(0, 2) == 0)
                {
                    var tmp = me;
                    me = other;
                    other = tmp;
                }
                var date = new SeasonTime(today.Time.Season, startDate);

                MatchSchedule sched = new MatchSchedule()
                {
                    Round = opponent + 1,
                    BlueTeam = me,
                    RedTeam = other,
                    Date = date,
                    NeedWin = 1,
                    PlayerCount = today.PlayerCount,
                    Competition = null,
                    EventMatch = Data.Matches[index],
                    MatchInfoKey = "match.event.name",
                };
                Store.Global.Add(sched);

                // Moves past the day just booked so the next round starts searching one day later.
                startDate++;
            }

            // After the loop startDate is past the last match; the next usable day is set to 0 and
            // stored as EventLast.
            while ((today.Days[startDate] & 7) == 3)
                ++startDate;

            today.Days[startDate] = 0;
            today.EventLast = startDate;
        }

        // Redraws through the completed branch, now that IsComplete is set.
        InitInternal(Data);

        TriggerFocus();
    }
}
