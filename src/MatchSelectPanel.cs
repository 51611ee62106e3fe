/*
 * Drives the lineup screen before a set, where the local player picks one first-team athlete and
 * then another to swap their places in the stored team order. Init binds a match and set, tells
 * the server that the select step has started, and calls UpdateInfo, which refreshes the player
 * slots, the enemy slots (once per Init), the enemy name and logo, and the side headers. Select
 * records the first pick, and a second Select goes to Change. Change swaps the two athletes in the
 * global Store's list and informs the server when running as a client. It ends through Cancel,
 * which clears the pick and calls UpdateInfo again so the new order shows.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class MatchSelectPanel : MonoBehaviour
{
    public MatchHandler Handler;
    public InputHandler Input;

    public RectTransform BlueSlots;
    public RectTransform RedSlots;

    public List<MatchSelectSlot> Players;
    public List<MatchSelectSlot> Enemies;

    public Text EnemyName;
    public Image EnemyLogo;

    public GameObject OnUse;
    public GameObject OnCand;

    public Sprite BlueLeft;
    public Sprite RedLeft;
    public Sprite BlueRight;
    public Sprite RedRight;

    public Image LeftHeader;
    public Image RightHeader;

    public GameObject StateNo;
    public GameObject StateYes;

    public CanvasGroup UseGroup;
    public CanvasGroup CandGroup;

    private bool IsSelected = false;
    private int Selected;
    private int SelectedSlotIndex;
    private int Set;
    [System.NonSerialized]
    private MatchSchedule Match;
    private bool IsInitEnemy = false;

    /// <summary>
    /// Sides flip with set parity. On an even Set, BlueTeam returns the schedule's red team and
    /// RedTeam its blue team, so Set 2 is flipped and Set 3 matches the schedule. Both are null
    /// until Init sets Match.
    /// </summary>
    public TeamInfo BlueTeam => Set % 2 == 0 ? Match?.RedTeam : Match?.BlueTeam;
    public TeamInfo RedTeam => Set % 2 == 0 ? Match?.BlueTeam : Match?.RedTeam;

    public void ResetValue()
    {
        GetComponent<CanvasGroup>().interactable = true;

        gameObject.SetActive(true);
        StateNo.SetActive(true);
        StateYes.SetActive(false);

        OnUse.SetActive(IsSelected);
        OnCand.SetActive(IsSelected);
    }

    private void Start()
    {
        // B cancels a pending pick only during the Select phase.
        Input.BindButton(ButtonType.B, h => Handler.Phase == MatchPhase.Select, Cancel);
    }

    public void Init(MatchSchedule match, int set)
    {
        gameObject.SetActive(true);
        // Match and Set must be in place before ResetValue and UpdateInfo, which read them through
        // BlueTeam and RedTeam. Clearing IsInitEnemy makes UpdateInfo rebuild the enemy slots for
        // this match.
        Match = match;
        Set = set;
        IsInitEnemy = false;
        ResetValue();
        UpdateInfo();
        NetworkHandler.Instance.SendToServer(
            new MatchFlowProcessPacket { Step = (MatchFlowStep.Select, 0) }
        );

        if (InputHandler.IsPad)
            GetComponent<Syvovan.UI.UIElement>().TriggerFocus();
    }

    private void UpdateInfo()
    {
        var athletes = Store.Global.Get<TeamInfo>(NetworkHandler.PlayerIndex).Athletes
            .Where(a => a.Belong == AthleteBelong.FirstTeam).ToList();
        // The local side is whichever team's ID equals NetworkHandler.PlayerIndex; its colour, the
        // foe and the header sprites all follow from that.
        var team = BlueTeam.ID == NetworkHandler.PlayerIndex ? TeamType.Blue : TeamType.Red;
        var enemy = team.Enemy();
        var foe = BlueTeam.ID == NetworkHandler.PlayerIndex ? RedTeam : BlueTeam;
        for (int i = 0; i < Match.PlayerCount; i++)
        {
            Players[i].gameObject.SetActive(true);
            // Each starter's others are the remaining starters. For example, with PlayerCount 3,
            // slot 0 gets athletes 1 and 2, whose property condition effects MatchSelectSlot adds
            // up.
            var others = athletes.Take(Match.PlayerCount).Where(a => a.ID != athletes[i].ID).ToList();
            Players[i].Init(Handler, athletes[i], team, others);
        }

        for (int i = Match.PlayerCount; i < 4; i++)
            Players[i].gameObject.SetActive(false);

        // The guard keeps the UpdateInfo call that Cancel makes after a swap from rebuilding the
        // enemy side.
        if (!IsInitEnemy)
        {
            IsInitEnemy = true;
            var enemies = foe.Athletes.Where(a => a.Belong == AthleteBelong.FirstTeam).ToList();
            if (NetworkHandler.Instance.State.IsInGame())
            {
                // In a running game every first-team enemy is shown without property checks.
                for (int i = 0; i < enemies.Count; i++)
                {
                    Enemies[i].gameObject.SetActive(true);
                    Enemies[i].Init(Handler, enemies[i], enemy, null, false);
                }

                for (int i = enemies.Count; i < Enemies.Count; i++)
                    Enemies[i].gameObject.SetActive(false);
            }
            else
            {
                for (int i = 0; i < Match.PlayerCount; i++)
                {
                    Enemies[i].gameObject.SetActive(true);
                    var others = enemies.Take(Match.PlayerCount).Where(a => a.ID != enemies[i].ID).ToList();
                    Enemies[i].Init(Handler, enemies[i], enemy, others);
                }

                for (int i = Match.PlayerCount; i < 4; i++)
                    Enemies[i].gameObject.SetActive(false);
            }
        }

        EnemyName.text = foe.Name;
        EnemyLogo.sprite = foe.Logo;

        // Bench athletes fill slots from index 4 on. With PlayerCount 3 and 5 first-team athletes,
        // athletes 3 and 4 go to slots 4 and 5, and the next loop starts at 6 and hides nothing;
        // with 4 athletes it hides slot 5.
        for (int i = Match.PlayerCount; i < athletes.Count; i++)
        {
            Players[4 + i - Match.PlayerCount].gameObject.SetActive(true);
            Players[4 + i - Match.PlayerCount].Init(Handler, athletes[i], team, new List<Athlete>());
        }

        for (int i = 4 + athletes.Count - Match.PlayerCount; i < 6; i++)
            Players[i].gameObject.SetActive(false);

        StateNo.SetActive(!IsSelected);
        StateYes.SetActive(IsSelected);

        OnUse.SetActive(IsSelected);
        OnCand.SetActive(IsSelected);

        if (BlueTeam.ID == NetworkHandler.PlayerIndex)
        {
            LeftHeader.sprite = BlueLeft;
            RightHeader.sprite = RedRight;
        }
        else
        {
            LeftHeader.sprite = RedLeft;
            RightHeader.sprite = BlueRight;
        }
    }

    public void Select(int index)
    {
        if (IsSelected)
        {
            Change(index);
            return;
        }

        IsSelected = true;

        var all = Store.Global.Get<TeamInfo>(NetworkHandler.PlayerIndex).Athletes;
        // Selected is an index into the full Athletes list, not the filtered first team, so Change
        // can swap directly in that list.
        var selectedIndex = all.FindIndex(a => a.ID == Players[index].ID);
        Selected = selectedIndex;
        SelectedSlotIndex = index;
        Players[index].Select();

        StateNo.SetActive(!IsSelected);
        StateYes.SetActive(IsSelected);

        OnUse.SetActive(IsSelected);
        OnCand.SetActive(IsSelected);
    }

    private void Change(int index)
    {
        var all = Store.Global.Get<TeamInfo>(NetworkHandler.PlayerIndex).Athletes;
        var selectedIndex = all.FindIndex(a => a.ID == Players[index].ID);

        if (NetworkHandler.Instance.State == NetworkConnectState.Client)
        {
            // The IDs are read before the swap below, because afterwards the two indices hold each
            // other's athletes.
            NetworkHandler.Instance.SendToServer(new SwapAthletePacket
            {
                From = all[Selected].ID,
                To = all[selectedIndex].ID
            });
        }

        var from = all[Selected];
        all[Selected] = all[selectedIndex];
        all[selectedIndex] = from;

        Cancel();
    }

    public void Cancel()
    {
        if (!IsSelected)
            return;

        Players[SelectedSlotIndex].Deselect();
        IsSelected = false;
        UpdateInfo();
    }
}
