/*
 * Popup where the player picks which property slot of an athlete to train. OpenAfter fills three
 * rows with the athlete's property keys or empty-slot keys, hides buttons that cannot be used and
 * preselects index 3, the change-all option. Select updates the button focus, cost text and
 * description for an index. MentalStart checks gold against that cost before passing the athlete
 * and index to MentalProgress. Closing returns to the athlete selection.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

using Syvovan;
using Syvovan.UI;

public class MentalPropertySelect : Ver2.PopupWindow
{
    public PropertyTrainingConfig CostConfig;
    public MentalAthleteSelect AthleteSelect;
    public MentalProgress Progress;

    public Text Gold;

    public I18nLabel State;

    public GameObject AthleteView;
    public GameObject CoachView;

    public List<I18nLabel> PropertyTitle;
    public List<I18nLabel> PropertyDesc;
    public List<I18nLabel> PropertyButtonText;

    public List<UIHover> PropertyButtons;
    public I18nLabel InfoView;
    public I18nLabel CostView;

    /// <summary>
    /// 0 to 2 targets one slot and 3 changes all of them; this value is passed to MentalProgress as
    /// the training index.
    /// </summary>
    int Selected;

    [System.NonSerialized]
    Athlete Info;

    void Update()
    {
        Gold.text = string.Format("{0}", Store.Global.Get<TodayData>(NetworkHandler.PlayerIndex).Gold);
    }

    public void Open(Athlete athlete)
    {
        Info = athlete;
        Open();
    }

    public void Select(int idx)
    {
        for (int i = 0; i < PropertyButtons.Count; ++i)
        {
            // Only the button at idx stays focused.
            PropertyButtons[i].Focused = (i == idx);
        }
        Selected = idx;
        CostView.SetBuildParam(new Dictionary<string, string>()
        {
            {
                "cost", (idx == 3) ? string.Format("{0}", CostConfig.AllChangeCost) : string.Format("{0}", CostConfig.SingleChangeCost)
            }
        });

        if (idx == 3)
        {
            InfoView.text = "weekly.property.change_all_desc";
        }
        else
        {
            // A slot past the end of the list, or one holding AthleteNullProperty, is described as
            // gaining a property; a filled slot names the property it will replace.
            if (Info.Properties.Count <= idx || Info.Properties[idx] is AthleteNullProperty)
            {
                InfoView.text = "weekly.property.get_desc";
            }
            else
            {
                InfoView.text = "weekly.property.change_desc";
                InfoView.SetBuildParam(new Dictionary<string, string>()
                {
                    {"name", "athlete.property." + Info.Properties[idx].Name + ".name"}
                });
            }
        }
    }

    public void MentalStart()
    {
        // The cost comes from CostConfig, while MentalHandler charges from
        // Store.Global.Config.PropertyTraining.
        int cost = (Selected==3) ? CostConfig.AllChangeCost : CostConfig.SingleChangeCost;
        if (Store.Global.Get<TodayData>(NetworkHandler.PlayerIndex).Gold < cost)
        {
            Modal.Init("weekly.property.warn_cost", null, "common.close");
            return;
        }
        FocusStack.Pop(true);
        Progress.Open(Info, Selected);
    }

    protected override void OpenAfter()
    {
        GetComponent<Ver2.AthleteBrief>().Init(Info);
        State.SetBuildParam(new Dictionary<string, string>()
        {
            { "name", Info.Name }
        });
        AthleteView.GetComponent<HairMover>().Init(Info);
        AthleteView.GetComponent<Animator>().SetBool("MentalSit", true);
        // Resets all three rows to empty before filling them, so nothing from a previous athlete
        // stays on screen.
        for (int i = 0; i < 3; ++i)
        {
            PropertyTitle[i].text = "weekly.property.null";
            PropertyDesc[i].text = "weekly.property.null_desc";
            PropertyButtonText[i].text = "weekly.property.get";
            PropertyButtons[i].gameObject.SetActive(true);
        }

        for (int i = 0; i < Info.Properties.Count; ++i)
        {
            if (Info.Properties[i] is AthleteNullProperty)
            {
                continue;
            }
            PropertyTitle[i].text = "athlete.property." + Info.Properties[i].Name + ".name";
            PropertyDesc[i].text = "athlete.property." + Info.Properties[i].Name + ".desc";
            PropertyButtonText[i].text = "weekly.property.change";
        }

        // Keeps only the first empty slot available. For example, with one property, button 2 is
        // hidden; with none, buttons 1 and 2 are hidden.
        for (int i = Info.Properties.Count + 1; i < 3; ++i)
        {
            PropertyButtons[i].gameObject.SetActive(false);
        }

        // If the first slot is empty, it is the only slot that can be trained on its own.
        if (Info.Properties.Count > 0 &&
            Info.Properties[0] is AthleteNullProperty)
        {
            for (int i = 1; i < 3; ++i)
            {
                PropertyButtons[i].gameObject.SetActive(false);
            }
        }

        // The popup opens with change-all selected.
        Select(3);
        Update();
    }

    public override void Close()
    {
        base.Close();
        AthleteSelect.Open();
    }
}
