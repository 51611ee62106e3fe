/*
 * Init must run first: it pushes the panel onto FocusStack, stores the team, unlocks the combo and
 * distance sections and MaxStrategy apply slots as the facility allows, then replays the stored
 * strategy through the setters. Each setter writes into Team.Strategy, moves the option highlight
 * and calls RenderApply, which sends the strategy to the server when this instance is a client and
 * refills the applied-slot labels and counter. Back pops the panel's focus.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Syvovan.UI;

/// <summary>
/// Lets the player choose ultimate timing, ultimate combo and ally distance. Index 0 of each means
/// None, and the number of non-None choices is capped by the facility's MaxStrategy.
/// </summary>
public class StrategyPanel : MonoBehaviour
{
    public MatchHandler Handler;

    public InputHandler Input;

    [System.NonSerialized]
    private TeamInfo Team;

    public List<UIHover> Timings;

    public List<UIHover> Combos;

    public List<UIHover> Distances;

    public GameObject ComboContainer;

    public GameObject ComboLock;

    public GameObject DistanceContainer;

    public GameObject DistanceLock;

    public List<I18nLabel> ApplyLabels;

    public List<GameObject> ApplyLocks;

    public Text State;

    private void Start() {
        // Y closes the panel and X clears all three choices.
        Input.BindButton(ButtonType.Y, 0, Back);
        Input.BindButton(ButtonType.X, 0, ResetStrategy);
    }

    public void Init(TeamInfo team)
    {
        FocusStack.Push(GetComponent<CanvasGroup>(), true);
        Team = team;

        var facility = Store.Global.Get<TodayData>(NetworkHandler.PlayerIndex).Facility;
        ComboContainer.SetActive(facility.CanUseComboStrategy);
        ComboLock.SetActive(!facility.CanUseComboStrategy);

        DistanceContainer.SetActive(facility.CanUseDistanceStrategy);
        DistanceLock.SetActive(!facility.CanUseDistanceStrategy);
        
        // ApplyLocks is indexed alongside ApplyLabels, so it needs at least as many entries.
        for (var i = 0; i < ApplyLabels.Count; i++)
        {
            ApplyLabels[i].gameObject.SetActive(i < facility.MaxStrategy);
            ApplyLocks[i].gameObject.SetActive(i >= facility.MaxStrategy);
        }

        // Replaying stored values always passes the cap check: a non-None value is not a new
        // choice, and None is 0. Each call still runs RenderApply, so Init sends three packets as
        // a client.
        SetTiming((int)Team.Strategy.Timing);
        SetCombo((int)Team.Strategy.Combo);
        SetDistance((int)Team.Strategy.Distance);
        GetComponent<UIElement>().TriggerFocus();
    }

    /// <summary>
    /// Clearing to 0 is never refused, so every category always resets to None.
    /// </summary>
    public void ResetStrategy()
    {
        SetTiming(0);
        SetCombo(0);
        SetDistance(0);
    }

    public void Back()
    {
        FocusStack.Pop(true);
    }

    private int ApplyedCount
    {
        get {
            var count = 0;
            if (Team.Strategy.Timing != StrategyUltTiming.None)
            {
                count++;
            }
            if (Team.Strategy.Combo != StrategyUltCombo.None)
            {
                count++;
            }
            if (Team.Strategy.Distance != StrategyAllyDistance.None)
            {
                count++;
            }
            return count;
        }
    }

    private void RenderApply()
    {
        // The full strategy is sent on every change, not only on the category that changed.
        if (NetworkHandler.Instance.State == NetworkConnectState.Client)
        {
            NetworkHandler.Instance.SendToServer<SetStrategyPacket>(new SetStrategyPacket
            {
                Team = NetworkHandler.PlayerIndex,
                Strategy = Team.Strategy,
            });
        }

        // Applied choices fill the labels in a fixed order (timing, combo, distance) without gaps.
        // For example, with max 2 and only combo set, label 0 shows the combo, label 1 gets the
        // empty key and State reads "(1/2)". The setters' cap keeps index at or below max.
        var index = 0;
        var strategy = Team.Strategy;
        if (strategy.Timing != StrategyUltTiming.None)
        {
            ApplyLabels[index].text = StrategyKeys.Applyed(strategy.Timing);
            index++;
        }
        if (strategy.Combo != StrategyUltCombo.None)
        {
            ApplyLabels[index].text = StrategyKeys.Applyed(strategy.Combo);
            index++;
        }
        if (strategy.Distance != StrategyAllyDistance.None)
        {
            ApplyLabels[index].text = StrategyKeys.Applyed(strategy.Distance);
            index++;
        }

        var max = Store.Global.Get<TodayData>(NetworkHandler.PlayerIndex).Facility.MaxStrategy;
        for (int i = index; i < max; i++)
        {
            ApplyLabels[i].text = "stadium.strategy.null";
        }

        State.text = string.Format("({0}/{1})", ApplyedCount, max);
    }

    public void SetTiming(int timing)
    {
        var max = Store.Global.Get<TodayData>(NetworkHandler.PlayerIndex).Facility.MaxStrategy;
        // When every slot is already used, a new non-None choice is refused. Changing a category
        // that is already set, or clearing it to 0, is always allowed.
        if (timing != 0
            && Team.Strategy.Timing == StrategyUltTiming.None
            && ApplyedCount == max)
        {
            return;
        }
        Team.Strategy.Timing = (StrategyUltTiming)timing;
        for (int i = 0; i < Timings.Count; i++)
        {
            // Option i is highlighted only when it equals the value just set.
            Timings[i].Focused = timing == i;
        }
        RenderApply();
    }

    public void SetCombo(int combo)
    {
        var max = Store.Global.Get<TodayData>(NetworkHandler.PlayerIndex).Facility.MaxStrategy;
        // Same cap as SetTiming: with max 2 and timing and distance set, combo 1 is refused but
        // combo 0 passes.
        if (combo != 0
            && Team.Strategy.Combo == StrategyUltCombo.None
            && ApplyedCount == max)
        {
            return;
        }
        Team.Strategy.Combo = (StrategyUltCombo)combo;
        for (int i = 0; i < Combos.Count; i++)
        {
            Combos[i].Focused = combo == i;
        }
        RenderApply();
    }

    public void SetDistance(int distance)
    {
        var max = Store.Global.Get<TodayData>(NetworkHandler.PlayerIndex).Facility.MaxStrategy;
        if (distance != 0
            && Team.Strategy.Distance == StrategyAllyDistance.None
            && ApplyedCount == max)
        {
            return;
        }
        Team.Strategy.Distance = (StrategyAllyDistance)distance;
        for (int i = 0; i < Distances.Count; i++)
        {
            Distances[i].Focused = distance == i;
        }
        RenderApply();
    }
}
