/*
 * Builds the training report: per athlete, how attack, defence and champion experience changed
 * against a saved stat snapshot. Each change is drawn as three bars on one track: green for the
 * kept part, yellow for gain and red for loss, with a signed number coloured by its sign.
 * TrainingReportView adds one TrainingReportAthlete per athlete and sizes itself by rows of two.
 * TrainingReportChamp applies the same bar rules to one champion's experience against the latest
 * snapshot.
 */
using Syvovan.UI;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Ver2;

public class TrainingReportAthlete : AthleteBrief
{
    public UILayoutConfig LayoutConfig;
    // Delta
    public RectTransform AttackGaugeBG;
    public RectTransform AttackGreenGauge;
    public RectTransform AttackYellowGauge;
    public RectTransform AttackRedGauge;
    public Text AttackDelta;

    public RectTransform DefenceGaugeBG;
    public RectTransform DefenceGreenGauge;
    public RectTransform DefenceYellowGauge;
    public RectTransform DefenceRedGauge;
    public Text DefenceDelta;

    public override void Init(Athlete athlete)
    {
        base.Init(athlete);

        // The reference is the fourth-last entry of StatHistory, or the first for an athlete who
        // joined less than four days ago.
        var ref1 = athlete.StatHistory[Mathf.Max(0, athlete.StatHistory.Count - 4)].Stat;

        var attack = athlete.GetRawStat().Attack;
        var defence = athlete.GetRawStat().Defence;
        var refAttack = ref1.Attack;
        var refDefence = ref1.Defence;

        // StatExp is the fractional progress bar value and Stat the whole level; delta is the
        // level change.
        UpdateDelta(AttackGaugeBG, AttackGreenGauge, AttackYellowGauge, AttackRedGauge, AttackDelta, refAttack.StatExp, attack.StatExp, attack.Stat - refAttack.Stat);
        UpdateDelta(DefenceGaugeBG, DefenceGreenGauge, DefenceYellowGauge, DefenceRedGauge, DefenceDelta, refDefence.StatExp, defence.StatExp, defence.Stat - refDefence.Stat);
    }

    /// <summary>
    /// Lays out the bars as fractions of the background width; preExp and nowExp are expected in 0
    /// to 1.
    /// </summary>
    void UpdateDelta(RectTransform guageBG, RectTransform greenGauge, RectTransform yellowGauge, RectTransform redGauge, Text deltaText, float preExp, float nowExp, int delta)
    {
        float width = guageBG.rect.width;

        // After a level gain the old progress no longer counts, so the whole current bar is shown
        // as gain.
        if (delta > 0)
        {
            preExp = 0;
        }

        // After a level loss the old progress counts as full, so the part above the current value
        // shows as loss.
        if (delta < 0)
        {
            preExp = 1;
        }

        // Worked values, width 100, no level change, 0.3 to 0.7: green 30, yellow 40 starting at x
        // 30, red 0.
        greenGauge.sizeDelta = new Vector2(width * Mathf.Min(preExp, nowExp), greenGauge.sizeDelta.y);

        yellowGauge.sizeDelta = new Vector2(width * Mathf.Max(nowExp - preExp, 0), yellowGauge.sizeDelta.y);
        yellowGauge.anchoredPosition = new Vector2(width * Mathf.Min(preExp, nowExp), yellowGauge.anchoredPosition.y);

        // Red covers from the current value up to the old one, starting at the same x as yellow;
        // only one of yellow and red is wider than zero.
        redGauge.sizeDelta = new Vector2(width * Mathf.Max(preExp - nowExp, 0), redGauge.sizeDelta.y);
        redGauge.anchoredPosition = new Vector2(width * Mathf.Min(preExp, nowExp), redGauge.anchoredPosition.y);

        // Format gives "+3" for 3, "-2" for -2 and "+0" for 0.
        deltaText.text = $"{delta:+#;-#;+0}";

        if (delta > 0)
        {
            deltaText.color = LayoutConfig.GetColor("RankWin");
        }
        else if (delta == 0)
        {
            deltaText.color = LayoutConfig.GetColor("White");
        }
        else
        {
            deltaText.color = LayoutConfig.GetColor("WarnRed");
        }
    }
}

public class TrainingReportChamp : MemberChampSlot
{
    // Delta
    public RectTransform GaugeBG;
    public RectTransform GreenGauge;
    public RectTransform YellowGauge;
    public RectTransform RedGauge;
    public Text Delta;

    public override void Init(Athlete athlete, ChampionExp exp, bool useValue = true)
    {
        base.Init(athlete, exp, useValue);

        // Unlike the athlete view, the reference is the last StatHistory entry, not the
        // fourth-last.
        var ref1 = athlete.StatHistory[athlete.StatHistory.Count - 1].Stat;
        // Replaces the passed experience with the raw value for the same champion name, so both
        // sides compare raw values.
        exp = athlete.GetRawStat().GetRawExp(exp.Name);
        var refExp = ref1.GetRawExp(exp.Name);

        var preExp = refExp.Value.ChampExp;
        var nowExp = exp.Value.ChampExp;

        var delta = exp.Value.Champ - refExp.Value.Champ;

        float width = GaugeBG.rect.width;

        // Same bar rules as UpdateDelta: a level gain makes the whole bar gain, a level loss makes
        // the missing part loss.
        if (delta > 0)
        {
            preExp = 0;
        }

        if (delta < 0)
        {
            preExp = 1;
        }

        GreenGauge.sizeDelta = new Vector2(width * Mathf.Min(preExp, nowExp), GreenGauge.sizeDelta.y);

        YellowGauge.sizeDelta = new Vector2(width * Mathf.Max(nowExp - preExp, 0), YellowGauge.sizeDelta.y);
        YellowGauge.anchoredPosition = new Vector2(width * Mathf.Min(preExp, nowExp), YellowGauge.anchoredPosition.y);

        RedGauge.sizeDelta = new Vector2(width * Mathf.Max(preExp - nowExp, 0), RedGauge.sizeDelta.y);
        RedGauge.anchoredPosition = new Vector2(width * Mathf.Min(preExp, nowExp), RedGauge.anchoredPosition.y);

        Delta.text = $"{delta:+#;-#;+0}";

        if(delta > 0)
        {
            Delta.color = LayoutConfig.GetColor("RankWin");
        }
        else if(delta == 0)
        {
            Delta.color = LayoutConfig.GetColor("White");
        }
        else
        {
            Delta.color = LayoutConfig.GetColor("WarnRed");
        }
    }
}

public class TrainingReportView : NewsContents
{
    public GameObject Slot;
    public Transform Container;
    public I18nLabel Sub;
    public I18nLabel Contents;

    protected override void InitInternal(News news)
    {
        Contents.SetBuildParam(new Dictionary<string, string>()
        {
            { "team", Store.Global.Get<TeamInfo>(NetworkHandler.PlayerIndex).Name },
        });

        Sub.SetBuildParam(new Dictionary<string, string>()
        {
            { "year", $"{news.Date.Season}" },
            { "month", $"{news.Date.MonthStr}" },
            { "week", $"{news.Date.Week}" }
        });

        var train = news as TrainingReportNews;

        ObjectPool.ClearChild(Container);
        foreach (var a in train.Athletes)
        {
            var go = GameObject.Instantiate(Slot);
            go.transform.SetParent(Container, false);
            // Item1 of each entry is the athlete's index in the store.
            var athlete = Store.Global.Get<Athlete>(a.Item1);
            go.GetComponent<TrainingReportAthlete>().Init(athlete);
        }

        var rect = GetComponent<RectTransform>();
        // Two slots per row: 5 athletes give (5 + 1) / 2 = 3 rows, so 140 + 86 * 3 = 398.
        rect.sizeDelta = new Vector2(rect.sizeDelta.x, 140 + 86 * ((train.Athletes.Count + 1) / 2));
    }
}
