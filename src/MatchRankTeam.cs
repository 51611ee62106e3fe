/*
 * Drives one row of a standings table: team name, logo, rank, win/loss record and set difference,
 * plus an up/down marker for rank change. The row can slide vertically and flip its background, so
 * a table can rearrange and refresh rows with animation.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Syvovan.UI;

public class MatchRankTeam : MonoBehaviour
{
    public GameObject Background;
    public UILayoutConfig Layout;
    public Text Rank, Name;
    public Image Logo;
    public Text WinLose, Diff;
    public int Index;
    public Image Icon;
    public Sprite Up, Down, Normal;
    public Text Delta;
    public GameObject UpDown;

    /// <summary>
    /// Index records the row's target slot; the table later uses it to pick the y position to move
    /// to. The player's own team gets the yellow colour and every other team white.
    /// </summary>
    public void Init(int index, int rank, MatchResult result, TeamInfo team)
    {
        Index = index;
        Rank.text = rank.ToString();
        Name.text = team.Name;
        if (team.ID == NetworkHandler.PlayerIndex)
            Name.color = Layout.GetColor("MainSelectedYellow");
        else
            Name.color = Layout.GetColor("White");
        Logo.sprite = team.Logo;
        WinLose.text = $"W{result.Win} L{result.Lose}";
        // Set difference always carries a sign: 5 won and 2 lost sets gives "+3", 1 and 4 gives
        // "-3", equal gives "+0".
        Diff.text = (result.WinSet - result.LoseSet).ToString("+#;-#;+0");
    }

    /// <summary>
    /// delta is new rank minus old rank, so going from 5th to 3rd gives -2: an up arrow and "2" in
    /// the win colour. Zero shows the neutral icon with no text.
    /// </summary>
    public void ViewDelta(int delta)
    {
        UpDown.SetActive(true);
        if (delta < 0)
        {
            Icon.sprite = Up;
            Delta.text = (-delta).ToString();
            Delta.color = Layout.GetColor("RankWin");
        }
        else if (delta > 0)
        {
            Icon.sprite = Down;
            Delta.text = delta.ToString();
            Delta.color = Layout.GetColor("WarnRed");
        }
        else
        {
            Icon.sprite = Normal;
            Delta.text = "";
        }
    }

    public void MoveTo(float y, float time)
    {
        RectTransform rt = GetComponent<RectTransform>();
        StartCoroutine(UIAnimations.Ease(rt.anchoredPosition.y, y, EasingFunction.Ease.EaseInOutExpo, time, (nowY) =>
        {
            rt.anchoredPosition = new Vector2(rt.anchoredPosition.x, nowY);
        }));
    }

    public void RunFlip(float time)
    {
        // The given time covers the whole flip, so each half of the turn takes half of it.
        StartCoroutine(RunFlipRoutine(time * 0.5f));
    }

    IEnumerator RunFlipRoutine(float time)
    {
        // The background turns edge-on at 90 degrees halfway through, then turns back.
        yield return UIAnimations.Ease(0, 90f, EasingFunction.Ease.EaseOutQuad, time, (v) =>
        {
            Background.transform.localRotation = Quaternion.Euler(v, 0, 0);
        });

        yield return UIAnimations.Ease(90f, 0, EasingFunction.Ease.EaseInQuad, time, (v) =>
        {
            Background.transform.localRotation = Quaternion.Euler(v, 0, 0);
        });
    }
}
