using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The bar over the match screen: both teams, the set info, the score and the sets won (one mark
/// per set needed). It slides down into view for the ban/pick and up out of view after the set.
/// </summary>
public class MatchHeader : MonoBehaviour
{
    public Image BlueLogo;
    public Image RedLogo;
    public Text BlueName;
    public Text RedName;
    public Text BlueScore;
    public Text RedScore;
    public GameObject ScoreGroup;
    public I18nLabel Round;
    public RectTransform RoundInfo;
    public List<GameObject> BlueMatches;
    public List<GameObject> RedMatches;
    public Color WonColor = Color.white;
    public Color OpenColor = Color.gray;

    Vector2 ShownPos;

    void Awake()
    {
        ShownPos = GetComponent<RectTransform>().anchoredPosition;
    }

    public void InitTeam(TeamInfo blue, TeamInfo red)
    {
        BlueLogo.sprite = blue.Logo;
        RedLogo.sprite = red.Logo;
        BlueName.text = blue.Name;
        RedName.text = red.Name;
        // The score shows once the set starts.
        ScoreGroup.SetActive(false);
    }

    public void UpdateSetInfo(MatchSchedule match)
    {
        Round.text = match.MatchInfoKey;
        Round.SetBuildParam(match.MatchInfoParams ?? new());
    }

    public void RebuildScore(int blue, int red)
    {
        BlueScore.text = $"{blue}";
        RedScore.text = $"{red}";
    }

    /// <summary>
    /// Shows needWin marks per side, the first ones filled for the sets each side has won.
    /// </summary>
    public void RebuildMatch(int needWin, int blue, int red)
    {
        Mark(BlueMatches, needWin, blue);
        Mark(RedMatches, needWin, red);
    }

    void Mark(List<GameObject> marks, int needWin, int won)
    {
        for (int i = 0; i < marks.Count; i++)
        {
            marks[i].SetActive(i < needWin);
            marks[i].GetComponent<Image>().color = i < won ? WonColor : OpenColor;
        }
    }

    public void StartMatch()
    {
        ScoreGroup.SetActive(true);
    }

    public void MoveDown(float seconds)
    {
        var rt = GetComponent<RectTransform>();
        StartCoroutine(UIAnimations.Move(rt, rt.anchoredPosition, ShownPos, EasingFunction.Ease.EaseOutCirc, seconds));
    }

    public void MoveUp(float seconds)
    {
        var rt = GetComponent<RectTransform>();
        StartCoroutine(UIAnimations.Move(rt, rt.anchoredPosition, ShownPos + new Vector2(0, rt.rect.height), EasingFunction.Ease.EaseOutCirc, seconds));
    }
}
