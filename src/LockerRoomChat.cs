/*
 * Shows the coach's four-answer chat panel after an athlete's remark and waits until a button is
 * chosen. The first Init fills the buttons with random line variants for a category. The second
 * sets the labels, blocks until Select is called, hides the panel, stops the athlete's bubble and
 * has the coach say the answer returned for the chosen button.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Syvovan.UI;
using UnityEngine;
using Object = UnityEngine.Object;

public class LockerRoomChat : MonoBehaviour
{
    public Config Config;
    public GameObject Panel;
    public I18nLabel Contents;
    public List<I18nLabel> Buttons;

    public LockerRoom Room;
    public LockerRoomView View;

    public IEnumerator Init(string set, Athlete athlete, string champ)
    {
        yield return new WaitForSeconds(0.2f);
        // Button i gets a random variant of type Buttons.Count - 1 - i, so with four buttons the
        // first holds type3 and the last type0.
        var buttons = new string[4];
        for (var i = 0; i < Buttons.Count; i++)
        {
            var r = UnityEngine.Random.Range(0, I18n.Info.Table.GetSize($"{set}.type{Buttons.Count - 1 - i}"));
            buttons[i] = $"{set}.type{Buttons.Count - 1 - i}[{r}]";
        }

        yield return Init(athlete, champ, buttons[0], buttons[1], buttons[2], buttons[3],
                          sel =>
                          {
                              var answer = new I18nString(buttons[sel], I18n.Info.Table);
                              return answer.Build(new Dictionary<string, string> { { "champion", $"champion.{champ.ToEnLower()}" } });
                          });
    }

    public IEnumerator Init(Athlete athlete, string champ, string button1, string button2, string button3,
                            string button4, Func<int, string> answerFunc)
    {
        Panel.SetActive(true);
        Contents.text = "stadium.locker_room.coach";
        // The same champion parameter goes to the prompt and to each button label.
        var buildParams = new Dictionary<string, string> { { "champion", $"champion.{champ.ToEnLower()}" } };
        Contents.SetBuildParam(buildParams);

        Buttons[0].text = button1;
        Buttons[0].SetBuildParam(buildParams);
        Buttons[1].text = button2;
        Buttons[1].SetBuildParam(buildParams);
        Buttons[2].text = button3;
        Buttons[2].SetBuildParam(buildParams);
        Buttons[3].text = button4;
        Buttons[3].SetBuildParam(buildParams);

        if (InputHandler.IsPad)
        {
            Panel.GetComponent<UIElement>().TriggerFocus();
        }

        // -1 means no choice yet, and the coroutine polls each frame until Select replaces it.
        Selected = -1;
        while (-1 == Selected)
        {
            yield return null;
        }

        Panel.SetActive(false);

        _ = Store.Global.Get<TeamInfo>(0).Athletes.Where(a => a.Belong == AthleteBelong.FirstTeam).ToList();
        View.StopSay(athlete);
        yield return new WaitForSeconds(0.3f);
        // Reverses the stored value back to the button index that the answer function expects.
        yield return View.CoachSay(answerFunc(3 - Selected));
    }

    public void Select(int idx)
    {
        // The value is stored reversed: button 0 gives 3 and button 3 gives 0, which in the
        // category chat equals the type number shown on that button.
        Selected = 3 - idx;
    }

    /// <summary>
    /// LockerRoom reads this after Init finishes; see Select for its reversed order.
    /// </summary>
    public int Selected = -1;
}
