/*
 * Popup that pages through the configured recruit types. LB and RB step the tab backward and
 * forward with wraparound, and Init shows the current type's name and description keys, its page
 * number, upgraded term and upgraded cost.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

using Syvovan.UI;

public class RecruitInfoPopup : Ver2.PopupWindow
{
    public Config Config;
    public InputHandler Input;

    public I18nLabel Title;
    public Text Page;
    public I18nLabel Desc;
    public I18nLabel Term;
    public Text Cost;
    
    int Tab;

    void Start()
    {
        Input.BindButton(ButtonType.LB, 0, OnLB);
        Input.BindButton(ButtonType.RB, 0, OnRB);
    }

    protected override void OpenInternal()
    {
        Init();
    }

    public void OnLB()
    {
        // Adding Count-1 instead of subtracting 1 keeps the value non-negative; for example, with
        // 4 types, tab 0 becomes (0+3)%4 = 3.
        Tab = (Tab + (Config.Recruits.Count-1)) % Config.Recruits.Count;
        Init();
    }

    public void OnRB()
    {
        Tab = (Tab + 1) % Config.Recruits.Count;
        Init();
    }

    void Init()
    {
        RecruitConfig recruit = Config.Recruits[Tab];

        Title.text = "recruit.type." + recruit.Name + ".name";
        // The page number is one-based, so tab 0 of 4 reads (1/4).
        Page.text = string.Format("({0}/{1})", Tab + 1, Config.Recruits.Count);

        Desc.text = "recruit.type." + recruit.Name + ".desc";
        Term.SetBuildParam(new Dictionary<string, string>()
        {
            { "week", recruit.UpgradedTerm.ToString() }
        });
        Cost.text = recruit.UpgradedCost.ToString();
    }
}
