/*
 * Shows the result of one event match and what it paid out. InitInternal fills reward labels from
 * the news, then loads the match schedule by the news's schedule ID to draw both teams' logos,
 * names and scores. Team ID 0 gets a highlighted name, and a score of exactly 1 is coloured as a
 * win. Last, it rebuilds one athlete slot per listed player and sets the background height from
 * that count.
 */
using Syvovan.UI;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Ver2;

public class EventMatchResultView : NewsContents
{
    // Info
    public UILayoutConfig Layout;
    public Image BlueLogo;
    public Text BlueName;
    public Text BlueScore;
    public Image RedLogo;
    public Text RedName;
    public Text RedScore;

    // Reward
    public I18nLabel Contents;
    public I18nLabel Sub;
    public I18nLabel RewardGold;
    public RectTransform Background;

    // Slot
    public Transform Container;
    public GameObject SlotPrefab;

    protected override void InitInternal(News news)
    {
        var data = news as EventMatchReportNews;

        // Contents and Sub share the same parameter set from the news.
        Contents.SetBuildParam(data.ContentsParam);
        Sub.SetBuildParam(data.ContentsParam);
        RewardGold.SetBuildParam(new Dictionary<string, string>()
        {
            { "gold",  $"{data.Gold}" }
        });

        var sched = Store.Global.Get<MatchSchedule>(data.scheduleID);

        BlueLogo.sprite = sched.BlueTeam.Logo;
        BlueName.text = sched.BlueTeam.Name;
        BlueScore.text = $"{sched.BlueScore}";
        // The team with ID 0 is drawn in MainSelectedYellow; all others in White.
        if(sched.BlueTeam.ID == 0)
        {
            BlueName.color = Layout.GetColor("MainSelectedYellow");
        }
        else
        {
            BlueName.color = Layout.GetColor("White");
        }

        // A score of 1 counts as the win colour; event schedules made by EventMatchRequestNewsView
        // need one win, so 1 marks the winner there.
        if (sched.BlueScore == 1)
        {
            BlueScore.color = Layout.GetColor("RankWin");
        }
        else
        {
            BlueScore.color = Layout.GetColor("White");
        }

        RedLogo.sprite = sched.RedTeam.Logo;
        RedName.text = sched.RedTeam.Name;
        RedScore.text = $"{sched.RedScore}";
        if (sched.RedTeam.ID == 0)
        {
            RedName.color = Layout.GetColor("MainSelectedYellow");
        }
        else
        {
            RedName.color = Layout.GetColor("White");
        }

        if (sched.RedScore == 1)
        {
            RedScore.color = Layout.GetColor("RankWin");
        }
        else
        {
            RedScore.color = Layout.GetColor("White");
        }

        // Clears earlier slots so a repeated InitInternal does not stack duplicates.
        ObjectPool.ClearChild(Container);
        foreach (var pidx in data.Players)
        {
            var obj = Instantiate(SlotPrefab);
            obj.transform.SetParent(Container, false);
            // The slot prefab must carry TrainingReportAthlete, which draws each player's attack
            // and defence change.
            obj.GetComponent<TrainingReportAthlete>().Init(Store.Global.Get<Athlete>(pidx));
        }

        // Three or more players get the taller 319 background, one or two the 236 one.
        if(data.Players.Count > 2)
        {
            Background.sizeDelta = new Vector2(Background.sizeDelta.x, 319);
        }
        else
        {
            Background.sizeDelta = new Vector2(Background.sizeDelta.x, 236);
        }
    }
}
