/*
 * Drives one card in the draft pick screen. The front face (Data) shows an athlete and the back
 * face (Background) shows a question mark. Init records the athlete ID. UpdateBG, RunOpen and
 * Select all work from that ID, so Init must run first. Each flip starts two FlipRoutine
 * coroutines at once: one turns the visible face edge-on and hides it, while the other waits the
 * same 0.25 s and turns the hidden face in. UpdateBG uses order -1 to mean "not picked" and any
 * other value as a zero-based pick position.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Syvovan.UI;

public class DraftSelectSlot : MonoBehaviour
{

    public GameObject Data;
    public GameObject Background;
    public GameObject BG;
    public GameObject BlueBG;
    public GameObject RedBG;

    public Sprite TieQuestion;
    public Sprite NormalQuestion;

    public Text Name;
    public int ID;

    public void RunFlip()
    {
        Background.GetComponent<Image>().sprite = NormalQuestion;
        StartCoroutine(FlipRoutine(Data, true));
        StartCoroutine(FlipRoutine(Background, false));
    }

    /// <summary>
    /// When first is true, the target rotates 0 to -90 degrees over 0.25 s and is then hidden.
    /// Otherwise it stays hidden for 0.25 s, then rotates from 90 to 0. Run in pairs, the two faces
    /// hand over at the edge-on point.
    /// </summary>
    private IEnumerator FlipRoutine(GameObject target, bool first)
    {
        if (first)
        {
            target.SetActive(true);
            yield return UIAnimations.Ease(0, -90, EasingFunction.Ease.Linear, 0.25f, (float y) =>
            {
                target.GetComponent<RectTransform>().localRotation = Quaternion.Euler(0, y, 0);
            });
            target.SetActive(false);
        }
        else
        {
            target.SetActive(false);
            yield return new WaitForSeconds(0.25f);
            target.SetActive(true);
            yield return UIAnimations.Ease(90, 0, EasingFunction.Ease.Linear, 0.25f, (float y) =>
            {
                target.GetComponent<RectTransform>().localRotation = Quaternion.Euler(0, y, 0);
            });
        }
    }

    public void Init(Athlete athlete, TeamType team)
    {
        ID = athlete.ID;
        GetComponent<Ver2.AthleteBrief>().Init(athlete, team);
        GetComponent<PropertyViewer>().Init(athlete);
        Name.text = I18n.Info.Table.Get(athlete.Name);
    }

    /// <summary>
    /// The athlete is looked up by the stored ID, which Init must have set. All three backgrounds
    /// are hidden first, so exactly one ends up active.
    /// </summary>
    public void UpdateBG(TeamType team, int order)
    {
        var athlete = Store.Global.Get<Athlete>(ID);
        BG.SetActive(false);
        BlueBG.SetActive(false);
        RedBG.SetActive(false);
        GetComponent<UIHover>().Focused = !(order == -1);
        // Order -1 means not picked: neutral background, plain name and no hover focus. The team
        // argument is ignored in that case.
        if (order == -1)
        {
            BG.SetActive(true);
            Name.text = I18n.Info.Table.Get(athlete.Name);
            return;
        }
        if (team == TeamType.Blue)
        {
            BlueBG.SetActive(true);
        }
        else
        {
            RedBG.SetActive(true);
        }
        // The display is one-based, so order 0 shows as "[1] Name".
        Name.text = $"[{order + 1}] {I18n.Info.Table.Get(athlete.Name)}";
    }

    public void Select()
    {
        NetworkHandler.Instance.SendToServer(new DraftSelectPacket() { AthleteID = ID });
    }

    public void RunTie()
    {
        Background.GetComponent<Image>().sprite = TieQuestion;
    }

    public void RunOpen(TeamType team, int order)
    {
        GetComponent<Ver2.AthleteBrief>().InitExpSlots(Store.Global.Get<Athlete>(ID), team);
        UpdateBG(team, order);
        // Background flips away while Data flips in, after the exp slots and background are
        // refreshed for the team and order.
        StartCoroutine(FlipRoutine(Background, true));
        StartCoroutine(FlipRoutine(Data, false));
    }

    public void RunNotSelect()
    {
        // Blue is passed only to fill the parameter; with order -1, UpdateBG never reads the team.
        UpdateBG(TeamType.Blue, -1);
        StartCoroutine(FlipRoutine(Background, true));
        StartCoroutine(FlipRoutine(Data, false));
    }

    private void Update()
    {
        // The property viewer runs only while the athlete face is shown.
        GetComponent<PropertyViewer>().enabled = Data.activeSelf;
    }

}
