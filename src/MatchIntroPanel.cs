/*
 * Plays the pre-match intro: Init fills both team cards, the best-of label and the competition and
 * round text, then shows the panel and starts RunMove, which slides the cards in and out, moves
 * the header into place and finally calls the MatchHandler's InitSelect to begin selection.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class MatchIntroPanel : MonoBehaviour
{
    public RectTransform BlueInfo;
    public RectTransform RedInfo;
    public MatchHandler Handler;

    public Text BlueTeamName;
    public Text BlueTeamInfo;
    public TeamLogoImage BlueLogo;
    public Text RedTeamName;
    public Text RedTeamInfo;
    public TeamLogoImage RedLogo;

    public I18nLabel CompetitionLabel;
    public Text RoundLabel;
    public Text BoLabel;

    public Canvas Main;
    public RectTransform Header;

    public void Init(MatchSchedule match)
    {
        BlueTeamName.text = match.BlueTeam.Name;
        BlueLogo.Init(match.BlueTeam.Logo);
        BuildTeamInfo(match, match.BlueTeam, BlueTeamInfo);
        
        RedTeamName.text = match.RedTeam.Name;
        RedLogo.Init(match.RedTeam.Logo);
        BuildTeamInfo(match, match.RedTeam, RedTeamInfo);

        // NeedWin is the number of wins required, so the series length is 2n-1: NeedWin 3 gives BO
        // 5.
        BoLabel.text = $"BO {match.NeedWin * 2 - 1}";

        var competition = match.Competition == null ? "" : match.Competition.Info.Name;
        var round = match.MatchInfo;
        // For a league with a playoff, the round text is replaced by a localized key built from
        // the match's position in the playoff schedules; a match not found there gives index -1.
        if (match.Competition is League league && league.Playoff != null)
        {
            var index = league.Playoff.Schedules.IndexOf(match);
            round = I18n.Info.Table.Get($"match.intro.playoff{index}");
        }
        CompetitionLabel.text = competition;
        RoundLabel.text = round;

        gameObject.SetActive(true);
        StartCoroutine(RunMove());
    }
    private IEnumerator RunMove()
    {
        // Each card slides from its scene position to the centre and leaves toward the mirrored
        // position, e.g. starting at (-800, 0) it exits to (800, 0).
        var bluePos = BlueInfo.anchoredPosition;
        var redPos = RedInfo.anchoredPosition;
        var blueEnd = -bluePos;
        var redEnd = -redPos;

        yield return new WaitForSeconds(0.5f);

        StartCoroutine(UIAnimations.Move(BlueInfo, bluePos, Vector2.zero, EasingFunction.Ease.EaseOutBack));
        StartCoroutine(UIAnimations.Move(RedInfo, redPos, Vector2.zero, EasingFunction.Ease.EaseOutBack));

        yield return new WaitForSeconds(2.6f);

        StartCoroutine(UIAnimations.Move(BlueInfo, Vector2.zero, blueEnd, EasingFunction.Ease.EaseOutExpo));
        StartCoroutine(UIAnimations.Move(RedInfo, Vector2.zero, redEnd, EasingFunction.Ease.EaseOutExpo));

        yield return new WaitForSeconds(0.6f);

        BlueInfo.gameObject.SetActive(false);
        RedInfo.gameObject.SetActive(false);

        yield return new WaitForSeconds(1f);
        // Yielding the move itself makes the coroutine wait for the 0.5 s header animation before
        // the last pause.
        yield return UIAnimations.Move(Header, Header.anchoredPosition, new Vector2(0, 0), EasingFunction.Ease.EaseOutCirc, 0.5f);

        yield return new WaitForSeconds(0.5f);

        Handler.InitSelect();
    }
    private void BuildTeamInfo(MatchSchedule match, TeamInfo team, Text info)
    {
        if (match.Competition is League league)
        {
            var rank = league.GetRank(team);
            var result = league.MatchResults.Find(result => result.Name == team.NameKey);
            // The record line uses rank, win and loss counts and set difference; the format prints
            // 3 as +3, -2 as -2 and 0 as +0. Non-league matches hide this line.
            info.text = new I18nString("match.intro.team_info", I18n.Info.Table, false).Build(new Dictionary<string, string>()
            {
                { "rank", rank.ToString() },
                { "win", result.Win.ToString() },
                { "lose", result.Lose.ToString() },
                { "set_diff", (result.WinSet - result.LoseSet).ToString("+#;-#;+0") },
            });
        }
        else
            info.gameObject.SetActive(false);
    }
}
