/*
 * Shows how many players are ready out of the total on every frame, and moves itself vertically
 * depending on whether the weekly button is visible. Outside a game it hides itself instead.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;


public class ReadyState : MonoBehaviour
{

    public GameObject WeeklyButton;

    public float WithWeeklyY;
    public float WithoutWeeklyY;

    public void Update()
    {
        if (!NetworkHandler.Instance.State.IsInGame())
        {
            gameObject.SetActive(false);
            return;
        }
        var label = GetComponent<I18nLabel>();
        // The I18n label fills "now" from the ready list count and "total" from the league player
        // count.
        label.SetBuildParam(new Dictionary<string, string>() {
                    { "now", $"{MultiLeagueHandler.Instance.Ready.Count}" },
                    { "total", $"{MultiLeagueHandler.PlayerCount}" },
                });
        // Only the Y position changes; X is kept as is, for example WithWeeklyY when the weekly
        // button is shown.
        var x = GetComponent<RectTransform>().anchoredPosition.x;
        if (WeeklyButton.activeSelf)
        {
            GetComponent<RectTransform>().anchoredPosition = new Vector2(x, WithWeeklyY);
        }
        else
        {
            GetComponent<RectTransform>().anchoredPosition = new Vector2(x, WithoutWeeklyY);
        }
    }
}
