/*
 * Lets the player choose a special training for one athlete and then starts it. OpenAfter
 * initialises every slot with its training index (0 attack, 1 defence, 2 and up the athlete's exp
 * entries) and hides category change options that have no candidates. Select records SelectedIndex
 * and SelectedSub and updates focus, cost and description text. StartTraining checks gold and
 * hands the selection to SpecialProgress.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.UI;
using UnityEngine;
using Newtonsoft.Json;

public class SpecialTrainingSelect : Ver2.PopupWindow
{
    public SpecialTrainingConfig Config;
    public SpecialAthleteSelect AthleteSelect;
    public SpecialProgress Progress;
    public Text Gold;
    public GameObject Athlete;
    public SpecialTrainingSlot Attack;
    public SpecialTrainingSlot Defence;
    public I18nLabel InfoText;
    public GameObject ExpChanges;
    public List<SpecialTrainingSlot> Subs;
    public I18nLabel Cost;

    /// <summary>
    /// Rebuilt on every access; a slot's position in the list equals its training index, matching
    /// the Init calls in OpenAfter.
    /// </summary>
    List<SpecialTrainingSlot> Slots => new List<SpecialTrainingSlot>() { Attack, Defence }.Concat(GetComponent<Ver2.AthleteBrief>().ExpSlots.Select(e => e.GetComponent<SpecialTrainingSlot>())).ToList();

    [NonSerialized] Athlete Info;

    private void Update()
    {
        var td = Store.Global.Get<TodayData>(NetworkHandler.PlayerIndex);
        Gold.text = $"{td.Gold}";
    }

    public void Open(Athlete athlete)
    {
        Info = athlete;
        Open();
    }

    /// <summary>
    /// SelectedSub is 0 for exp training, 1 for a random change, and 2 to 6 for a category change,
    /// where the category is sub - 1.
    /// </summary>
    public int SelectedIndex;
    public int SelectedSub;

    /// <summary>
    /// Mirrors SpecialTrainingHandler.GetCost, but reads this window's Config.
    /// </summary>
    public int SelectedCost
    {
        get
        {
            if(SelectedIndex == 0 || SelectedIndex == 1)
            {
                return Config.StatCost;
            }
            if(SelectedSub == 0)
            {
                return Config.ExpCost;
            }
            if(SelectedSub == 1)
            {
                return Config.ExpChangeRandomCost;
            }
            return Config.ExpChangeCategoryCost;
        }
    }

    public void Select(int idx, int sub)
    {
        SelectedIndex = idx;
        SelectedSub = sub;
        // Only the slot whose position equals idx gets focus.
        for(int i = 0; i < Slots.Count; i++)
        {
            Slots[i].SetFocus(idx == i);
        }
        ExpChanges.SetActive(false);
        Cost.SetBuildParam(new Dictionary<string, string>() { { "cost", $"{SelectedCost}" } });
        if (idx == 0)
        {
            InfoText.text = "weekly.stat.info.attack";
        }
        else if(idx == 1)
        {
            InfoText.text = "weekly.stat.info.defence";
        }
        else
        {
            ExpChanges.SetActive(true);
            // Sub slots are re-initialised with the chosen exp index so that their selection
            // carries it.
            for (int i = 0; i < Subs.Count; i++)
            {
                Subs[i].Init(this, idx, i);
                Subs[i].SetFocus(sub == i);
            }
            if (sub == 0)
            {
                InfoText.text = "weekly.stat.info.exp";
                InfoText.SetBuildParam(new Dictionary<string, string>()
                {
                    {"champion", "champion." + Info.GetExps()[idx - 2].Name.ToEnLower()}
                });
            }
            else if (sub == 1)
            {
                InfoText.text = "weekly.stat.info.exp_change.random";
            }
            else if (sub == 2)
            {
                InfoText.text = "weekly.stat.info.exp_change.melee";
            }
            else if (sub == 3)
            {
                InfoText.text = "weekly.stat.info.exp_change.ranger";
            }
            else if (sub == 4)
            {
                InfoText.text = "weekly.stat.info.exp_change.magician";
            }
            else if (sub == 5)
            {
                InfoText.text = "weekly.stat.info.exp_change.priest";
            }
            else if (sub == 6)
            {
                InfoText.text = "weekly.stat.info.exp_change.assassin";
            }
        }
    }

    public void StartTraining()
    {
        var td = Store.Global.Get<TodayData>(NetworkHandler.PlayerIndex);
        // Local check to warn early; the server repeats it.
        if (td.Gold < SelectedCost)
        {
            Syvovan.UI.Modal.Init("weekly.stat.warn_cost", null, "common.close", null);
            return;
        }
        // Pops this window's focus without calling Close, which would reopen the athlete list.
        Syvovan.UI.FocusStack.Pop(true);
        Progress.Open(Info, SelectedIndex, SelectedSub);
    }

    protected override void OpenAfter()
    {
        Athlete.GetComponent<HairMover>().Init(Info);
        Athlete.GetComponent<Animator>().SetBool("Gaming", true);
        GetComponent<Ver2.AthleteBrief>().Init(Info);
        Attack.Init(this, 0, 0);
        Defence.Init(this, 1, 0);
        TodayData td = Store.Global.Get<TodayData>(NetworkHandler.PlayerIndex);
        // Category change slots sit at Subs[category + 1], so category 1 is sub 2. A slot is shown
        // only if today's patch has a champion of that category in which the athlete holds no exp.
        // Subs[0] and Subs[1] are not touched here.
        for(int category = 1; category < 6; category++)
        {
            var change = Subs[category + 1];
            var count = Store.Global.Config.Game.GetChampionsByPatch(td.Patch).Where(c => (int)c.Category == category
                    && Info.GetRawExps().All(has => has.Name != c.Name)).Count();
            change.gameObject.SetActive(count > 0);
        }
        int idx = 2;
        foreach (var exp in GetComponent<Ver2.AthleteBrief>().ExpSlots)
        {
            exp.GetComponent<SpecialTrainingSlot>().Init(this, idx, 0);
            idx++;
        }
        // The window opens with attack training selected.
        Select(0, 0);
        Update();
    }

    /// <summary>
    /// Closing returns to the athlete list.
    /// </summary>
    public override void Close()
    {
        base.Close();
        AthleteSelect.Open();
    }
}
