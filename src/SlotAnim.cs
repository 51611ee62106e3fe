/*
 * Runs a slot reveal: two halves slide together to the centre, then a result panel and a name pop
 * in by shrinking to normal size. Init must run first so that Run knows the halves' starting
 * positions. OffAll hides every part, and skips any that are not assigned.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Syvovan.UI;

public class SlotAnim : MonoBehaviour
{
    public RectTransform Upside, Downside, BeforePanel;
    public GameObject AfterBG;
    public RectTransform AfterPanel;
    public RectTransform Name;
    Vector2 Up, Down;

    /// <summary>
    /// Stores the rest positions that Run resets to; without this call Up and Down stay at zero and
    /// the halves do not move.
    /// </summary>
    public void Init()
    {
        if (Upside)
            Up = Upside.anchoredPosition;
        if (Downside)
            Down = Downside.anchoredPosition;
    }

    public void OffAll()
    {
        if(Upside)
            Upside.gameObject.SetActive(false);
        if(Downside)
            Downside.gameObject.SetActive(false);
        if(Name)
            Name.gameObject.SetActive(false);
        if (BeforePanel)
            BeforePanel.gameObject.SetActive(false);
        if (AfterPanel)
            AfterPanel.gameObject.SetActive(false);
        if (AfterBG)
            AfterBG.SetActive(false);
    }

    /// <summary>
    /// Unlike OffAll, this path does not check for missing parts, so BeforePanel, AfterPanel and
    /// AfterBG must be assigned.
    /// </summary>
    public void RunPanel(float time)
    {
        StartCoroutine(RunPanelRoutine(time));
    }

    IEnumerator RunPanelRoutine(float time)
    {
        BeforePanel.gameObject.SetActive(false);
        AfterPanel.gameObject.SetActive(true);
        AfterBG.SetActive(true);

        AfterPanel.localScale = new Vector3(1.4f, 1.4f, 1.4f);

        yield return UIAnimations.Ease(1.4f, 1, EasingFunction.Ease.EaseOutExpo, time, (scale) =>
        {
            AfterPanel.localScale = new Vector3(scale, scale, scale);
        });
    }

    public void Run(float time)
    {
        Upside.gameObject.SetActive(true);
        Downside.gameObject.SetActive(true);

        // The halves are reset to their rest positions first, so repeated runs always start from
        // the same place.
        Upside.anchoredPosition = Up;
        Downside.anchoredPosition = Down;

        // Both halves ease to anchored position zero over the same time, so they meet at the same
        // moment.
        StartCoroutine(UIAnimations.Ease(Up, Vector2.zero, EasingFunction.Ease.EaseInOutQuint, time, (pos) =>
        {
            Upside.anchoredPosition = pos;
        }));

        StartCoroutine(UIAnimations.Ease(Down, Vector2.zero, EasingFunction.Ease.EaseInOutQuint, time, (pos) =>
        {
            Downside.anchoredPosition = pos;
        }));
    }

    public void RunName(float time)
    {
        // The name is optional here, unlike the panels.
        if (!Name)
            return;
        Name.gameObject.SetActive(true);
        Name.localScale = new Vector3(1.5f, 1.5f, 1.5f);

        StartCoroutine(UIAnimations.Ease(1.5f, 1, EasingFunction.Ease.EaseOutExpo, time, (scale) =>
        {
            Name.localScale = new Vector3(scale, scale, scale);
        }));
    }
}
