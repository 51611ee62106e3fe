/*
 * Shows one athlete's kills, deaths, assists, damage dealt, damage taken and healing, and slides
 * the panel horizontally between ViewX and HideX. InitMatch slides it in and subscribes OnStat to
 * the view's MatchStatEvent stream. OnStat ignores events whose ID differs from the one given to
 * Init.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class MatchStatPanel : MonoBehaviour
{
    public Text Kill;
    public Text Death;
    public Text Assist;
    public Text Deal;
    public Text Tank;
    public Text Heal;

    public float ViewX;
    public float HideX;

    public bool ViewState;

    public void Init(int id)
    {
        ID = id;
        Stat = new();

        RebuildStat();
    }

    public void SetViewState(bool state)
    {
        ViewState = state;

        var rt = GetComponent<RectTransform>();
        // Stopping running coroutines keeps an earlier slide from fighting the new one.
        StopAllCoroutines();

        if (state)
            StartCoroutine(MoveRoutine(rt.anchoredPosition.x, ViewX));
        else
            StartCoroutine(MoveRoutine(rt.anchoredPosition.x, HideX));
    }

    IEnumerator MoveRoutine(float from, float to)
    {
        var rt = GetComponent<RectTransform>();

        yield return UIAnimations.Ease(from, to, EasingFunction.Ease.EaseOutExpo, 0.6f, x => rt.anchoredPosition = new(x, rt.anchoredPosition.y));
    }


    public MatchStat Stat;
    private int ID;

    private void OnStat(MatchStatEvent context)
    {
        if (ID != context.ID)
            return;

        Stat = context.Stat;

        RebuildStat();
    }

    private void RebuildStat()
    {
        // The label refresh is skipped while Kill is unassigned or destroyed, though callers still
        // update Stat.
        if (!Kill)
            return;

        Kill.text = Stat.Kill.ToString();
        Death.text = Stat.Death.ToString();
        Assist.text = Stat.Assist.ToString();
        // Dealing, tanking and healing are shown as the stored value divided by 10.
        Deal.text = $"{Stat.Dealing / 10}";
        Tank.text = $"{Stat.Tanking / 10}";
        Heal.text = $"{Stat.Healing / 10}";
    }

    public void InitMatch(GameView view)
    {
        SetViewState(true);

        view.Subscribe<MatchStatEvent>(OnStat);
    }
}
