/*
 * Popup listing multiplayer save files, with a toggle between load mode and delete mode. Render
 * rebuilds the list: one category row, then one LoadMultiGameSlot per save. Slots call back into
 * DeleteSlot or LoadSlot. Loading replaces Store.Global with the chosen save, then asynchronously
 * creates a Steam lobby using the options from LoadHost, and changes scene once the lobby exists.
 */
using Steamworks;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Events;
using UnityEngine.UI;
using Ver2;

public class LoadMultiGameUI : PopupWindow
{

    public Config Config;
    public LoadGameHostPanel LoadHost;
    public InputHandler Input;

    public GameObject SlotPrefab;
    public GameObject CategorySlotPrefab;
    public UIList View;

    /// <summary>
    /// Read by every slot to choose between its load and delete button.
    /// </summary>
    public bool IsDeleteState;

    public GameObject ToDelete;

    public GameObject ToLoad;

    /// <summary>
    /// Set on the first LoadSlot call so that repeated clicks start only one load.
    /// </summary>
    private bool IsLoad;

    public void ToggleState()
    {
        IsDeleteState = !IsDeleteState;

        ToDelete.SetActive(!IsDeleteState);
        ToLoad.SetActive(IsDeleteState);
    }

    private void Start()
    {
        Input.BindButton(ButtonType.X, 0, ToggleState);
    }

    protected override void OpenInternal()
    {
        IsDeleteState = false;
        gameObject.SetActive(true);
        View.Checker = (GameObject obj) =>
        {
            // An item counts as selected when its first child Button is the EventSystem's current
            // selection.
            return obj.transform.GetComponentInChildren<Button>() && 
            obj.transform.GetComponentInChildren<Button>().gameObject == EventSystem.current.currentSelectedGameObject;
        };
        ToDelete.SetActive(!IsDeleteState);
        ToLoad.SetActive(IsDeleteState);
        Render();
    }

    public void DeleteSlot(string path)
    {
        // The deletion runs only when the player confirms the modal. It removes the save, its
        // "_backup" copy and the Steam cloud copy.
        Syvovan.UI.Modal.Init(() =>
        {
            FileHandler.Delete(path);
            FileHandler.Delete(path + "_backup");
            SteamworksHandler.DeleteFile(path);
            Syvovan.UI.FocusStack.Pop(true);
            // The selected index is kept across the re-render. If the list shrank to that index or
            // below, it steps back one. For example, with 3 items, deleting index 2 gives 1. If
            // the index reaches -1, the window itself takes focus.
            var index = View.SelectedIndex;
            Render();
            if (InputHandler.IsPad)
            {
                if (View.Data.Count <= index)
                {
                    index--;
                }
                if (index < 0)
                {
                    GetComponent<Syvovan.UI.UIElement>().TriggerFocus();
                }
                else
                {
                    InputHandler.Focused = View.Get(index);
                }
            }
        }, "save.modal.delete", null, "common.yes", null, "common.cancel", null);
    }

    public void LoadSlot(string path)
    {
        if (IsLoad) return;
        IsLoad = true;
        // The global Store is replaced before the lobby exists, so the lobby scene reads the
        // loaded save.
        Store.Global = new Store(Config, path, true);
        CreateAsync();
    }

    private async void CreateAsync()
    {
        // The lobby size is the number of teams in the loaded save. If creation fails, the method
        // returns with no scene change.
        var lobby = await SteamMatchmaking.CreateLobbyAsync(Store.Global.Count<TeamInfo>());
        if (!lobby.HasValue) return;
        if (LoadHost.IsPublic)
        {
            lobby.Value.SetPublic();
        }
        else
        {
            lobby.Value.SetPrivate();
        }
        lobby.Value.SetJoinable(true);
        lobby.Value.SetData("GameType", "League");
        lobby.Value.SetData("Title", LoadHost.Title.text);
        lobby.Value.SetData("IsNewGame", "False");
        lobby.Value.SetData("RunCount", "1");
        UnityEngine.SceneManagement.SceneManager.LoadScene("LeagueLobbyScene");
    }

    private void Render()
    {
        View.Clear();
        View.AddDown(CategorySlotPrefab, (GameObject obj, int data) =>
        {
        }, 0);
        // Only file names are kept, filtered to those that end in ".mtfm". They are then sorted
        // and reversed into descending name order.
        var saves = FileHandler.GetFiles("*.mtfm").Select(p => Path.GetFileName(p)).Where(p => p.EndsWith(".mtfm")).ToList();
        saves.Sort();
        saves.Reverse();
        View.AddDownRange(SlotPrefab, (GameObject obj, string data) =>
        {
            obj.GetComponent<LoadMultiGameSlot>().Init(this, data, false);
        }, saves);
    }

}
