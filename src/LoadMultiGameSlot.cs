/*
 * Fills one row of the multiplayer save list from a save file. Init reads the file into a
 * temporary Store. It shows the current Steam user's team (falling back to team 0), the season,
 * team count, recent players and play time. Click sends the path back to LoadMultiGameUI to delete
 * or load, depending on that UI's delete mode. LateUpdate keeps the buttons in step with that mode
 * every frame.
 */
using Steamworks;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class LoadMultiGameSlot : MonoBehaviour
{

    public Config Config;
    public Image Logo;
    public Text Name;
    public Text Season;
    public Text TeamCount;
    public Text LastPlayers;
    public I18nLabel Playing;

    public GameObject Action;
    public GameObject Delete;
    public GameObject Load;

    private LoadMultiGameUI UI;
    private string Path;
    private bool IsAuto;

    public void Click()
    {
        if (UI.IsDeleteState)
        {
            TryDelete();
        }
        else
        {
            TryLoad();
        }
    }

    private void TryDelete()
    {
        UI.DeleteSlot(Path);
    }

    private void TryLoad()
    {
        UI.LoadSlot(Path);
    }

    public void Init(LoadMultiGameUI ui, string path, bool isAuto)
    {
        IsAuto = isAuto;
        UI = ui;
        Path = path;
        var store = new Store(Store.Read(path));
        // Prefers the team last played by this Steam user, else the team with id 0.
        var myTeam = store.QuerySingle<TeamInfo>(t => t.LastPlayer == SteamClient.SteamId) ?? store.Get<TeamInfo>(0);
        Logo.sprite = myTeam.Logo;
        Name.text = myTeam.Name;
        Season.text = $"{store.Get<TodayData>(0).Time.Season}";
        TeamCount.text = $"{store.Count<TeamInfo>()}";
        // Lists only teams that have a last player, joined with "/". Past 40 characters the text
        // is cut to 40 and "..." is added.
        var players = store.Query<TeamInfo>(t => t.LastPlayer != null).Select(t => t.SteamName).ToList();
        var playerText = string.Join("/", players);
        if (playerText.Length > 40)
        {
            playerText = playerText.Substring(0, 40) + "...";
        }
        LastPlayers.text = playerText;
        Playing.SetBuildParam(new Dictionary<string, string>()
        {
            { "hour", $"{store.Data.PlayTimeSecond / 3600}" },
            { "minute", $"{store.Data.PlayTimeSecond % 3600 / 60}" },
        });
        Load.SetActive(!UI.IsDeleteState);
        Delete.SetActive(UI.IsDeleteState);
        // Equivalent to !IsAuto || !UI.IsDeleteState: the action is hidden only for an auto slot
        // while in delete mode.
        Action.SetActive(!IsAuto || (IsAuto && !UI.IsDeleteState));
    }

    private void LateUpdate()
    {
        Load.SetActive(!UI.IsDeleteState);
        Delete.SetActive(UI.IsDeleteState);
        Action.SetActive(!IsAuto || (IsAuto && !UI.IsDeleteState));
        // With a gamepad, if nothing is focused or the focused object is inactive, focus returns
        // to the list window.
        if (InputHandler.IsPad)
        {
            if (!InputHandler.Focused || !InputHandler.Focused.activeInHierarchy)
            {
                UI.GetComponent<Syvovan.UI.UIElement>().TriggerFocus();
            }
        }
    }
}
