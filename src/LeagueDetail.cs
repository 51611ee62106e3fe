/*
 * Popup holding the league settings (MultiConfig) and the game-plus settings (Plus), which the
 * option rows read and change through MultiData and PlusData. Both start from the defaults below,
 * and a host continuing a saved league replaces them from the global store through InitLoadGame.
 * The host publishes both as JSON to the lobby on Close, and a guest reads them back each time the
 * popup opens.
 */
using System;
using Syvovan.UI;

using UnityEngine;
using UnityEngine.UI;
using Newtonsoft.Json;

public class LeagueDetail : Ver2.PopupWindow
{
    public Text Desc;
    public InputHandler Input;
    public Button ResetButton;

    [NonSerialized]
    MultiLeagueConfig MultiConfig = new MultiLeagueConfig
    {
        IsExpand = true,
        IsPatch = true,
        AddNewChampion = true,
        LeagueLevel = 1,
        Round = 2,
        RunPlayoff = true,
        StartGold = 500,
    };

    [NonSerialized]
    GamePlusData Plus = new GamePlusData
    {
        Term = PatchTerm.Normal,
        Champion = ChampionPatchType.Random,
        Intensity = PatchIntensity.Normal,
        BanpickTime = 30,
        PlayerCount = 4,
        Difficulty = GameDifficulty.Normal
    };

    public MultiLeagueConfig MultiData => MultiConfig;
    public GamePlusData PlusData => Plus;

    void Start()
    {
        Input.BindButton(ButtonType.Y, 0, Close);
    }

    public void InitLoadGame()
    {
        if (NetworkHandler.Instance.IsLobbyOwner == true && NetworkHandler.Instance.NowLobby.GetData("IsNewGame") == "False")
        {
            Plus = Store.Global.Get<GamePlusData>(0);
            var multidata = Store.Global.Get<MultiplayData>(0);
            MultiConfig = multidata.League;
        }
    }

    void Update()
    {
        // Only the host can use the reset button, and this is checked again every frame.
        ResetButton.interactable = NetworkHandler.Instance.IsLobbyOwner;
    }

    protected override void OpenInternal()
    {
        if(NetworkHandler.Instance.IsLobbyOwner == false)
        {
            var multiLeague = NetworkHandler.Instance.NowLobby.GetData("MultiConfig");
            // A null lobby value keeps the current settings.
            if (multiLeague != null)
                MultiConfig = JsonConvert.DeserializeObject<MultiLeagueConfig>(multiLeague);

            var plusData = NetworkHandler.Instance.NowLobby.GetData("PlusData");
            if (plusData != null)
                Plus = JsonConvert.DeserializeObject<GamePlusData>(plusData);
        }
    }

    public override void Close()
    {
        // Only the host writes, so a guest closing the popup never overwrites the host's values.
        if(NetworkHandler.Instance.IsLobbyOwner == true)
        {
            NetworkHandler.Instance.NowLobby.SetData("MultiConfig", JsonConvert.SerializeObject(MultiData));
            NetworkHandler.Instance.NowLobby.SetData("PlusData", JsonConvert.SerializeObject(PlusData));
        }

        base.Close();
    }
}
