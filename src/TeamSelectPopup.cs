/*
 * Keeps a team-selection popup in step with Store.Global by rebuilding its contents when it opens
 * and again every frame. It shows this user's team at the top, then one slot per TeamInfo in store
 * order. Each slot is set up as a human team when Teams maps it to a Steam id, and as a numbered
 * bot otherwise.
 */
using System.Linq;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class TeamSelectPopup : Ver2.PopupWindow
{
    public Image MyLogo;
    public Text MyTeam;
    public GameObject SlotPrefab;
    public Transform Container;

    public Text Attack;
    public Text Defence;

    /// <summary>
    /// Slot objects are only ever added, growing to the current TeamInfo count; slot i always shows
    /// team i.
    /// </summary>
    private List<GameObject> Slots = new List<GameObject>();

    public LobbyTeamContainer Teams;
    public LeagueLobby Lobby;
    public AthleteInfoPopup Info;

    protected override void OpenInternal()
    {
        UpdateInfo();
    }

    private void Update()
    {
        UpdateInfo();
    }

    /// <summary>
    /// The header uses the team whose matched Steam id equals this user's.
    /// </summary>
    private void UpdateInfo()
    {
        // My Slot
        var MyTeam = Store.Global.QuerySingle<TeamInfo>((t) => Teams.GetMatching(t.ID) == Steamworks.SteamClient.SteamId.Value);
        MyLogo.sprite = MyTeam.Logo;
        this.MyTeam.text = MyTeam.Name;

        Attack.text = string.Format("{0}", MyTeam.Attack);
        Defence.text = string.Format("{0}", MyTeam.Defence);

        while(Slots.Count < Store.Global.Count<TeamInfo>())
        {
            var Slot = Instantiate(SlotPrefab);
            Slot.transform.SetParent(Container, false);
            Slots.Add(Slot);
        }

        // Team Slot
        int BotSlot = 1;
        // Bots are numbered from 1 in store order, counting only unmatched teams, so human, bot,
        // human, bot gives Bot 1 and Bot 2.
        for (int i = 0; i < Store.Global.Count<TeamInfo>(); i++)
        {
            var Slot = Store.Global.Get<TeamInfo>(i);
            var Lobby = Teams.GetMatching(Slot.ID);
            if (Lobby != null)
            {
                Slots[i].GetComponent<TeamSelectSlot>().Init(this.Lobby, Info, Slot, Lobby.Value);
            }
            else
            {
                Slots[i].GetComponent<TeamSelectSlot>().InitBot(this.Lobby, Info, Slot, BotSlot);
                BotSlot++;
            }
        }
    }
}
