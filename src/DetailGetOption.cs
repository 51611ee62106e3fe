/*
 * League level option for levels 1 to 4, stepped by Left and Right instead of per-button clicks.
 * It overrides Start, Select and Update, so no click listeners are added and no button is
 * highlighted. The description is always the same general text.
 */
using Syvovan.UI;

using UnityEngine.UI;

public class DetailGetOption : LeagueDetailOptions
{
    public Text Option;

    protected override string OnHover(int idx)
    {
        return I18n.Info.Table.Get("multiplayer.league.detail.desc.get");
    }

    protected override void Start()
    {
        Input.BindButton(ButtonType.X, 0, () => ResetValue());

        Buttons = Container.GetComponentsInChildren<Button>();
        Init();

        if (Container.gameObject.activeSelf)
        {
            // With a DefaultOption outside 1..4, GetOption returns null for the label.
            Select(DefaultOption);
        }
    }

    protected override void InitGuest()
    {
        Guest.GetComponent<Text>().text = GetOption(Panel.MultiData.LeagueLevel);
    }

    public override void InitGuestDesc()
    {
        HoverTrigger();
    }

    protected override void Update()
    {
        // Unlike the base Update, there is no Buttons check and no hover text; only visibility and
        // the guest label are refreshed each frame.
        Container.gameObject.SetActive(NetworkHandler.Instance.IsLobbyOwner && NetworkHandler.Instance.NowLobby.GetData("IsNewGame") != "False");
        Guest.SetActive(!NetworkHandler.Instance.IsLobbyOwner || NetworkHandler.Instance.NowLobby.GetData("IsNewGame") == "False");

        InitGuest();
    }

    protected override void Select(int idx)
    {
        Selected = idx;
        OnSelect(idx);
    }

    public void HoverTrigger()
    {
        Panel.Desc.text = OnHover(0);
    }

    string GetOption(int idx)
    {
        switch (idx)
        {
            case 1:
                return I18n.Info.Table.Get("league.amateur");

            case 2:
                return I18n.Info.Table.Get("league.semi_pro");

            case 3:
                return I18n.Info.Table.Get("league.pro2");

            case 4:
                return I18n.Info.Table.Get("league.pro");
        }

        return null;
    }

    protected override void OnSelect(int idx)
    {
        Panel.MultiData.LeagueLevel = idx;
        Option.text = GetOption(idx);
    }

    public void Left()
    {
        int idx = Selected - 1;
        // Levels wrap: Left from 1 goes to 4, and Right from 4 goes to 1.
        if (idx < 1) idx = 4;
        Select(idx);
    }

    public void Right()
    {
        int idx = Selected + 1;
        if (idx > 4) idx = 1;
        Select(idx);
    }
}
