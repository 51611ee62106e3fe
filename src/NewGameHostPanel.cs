/*
 * Collects settings for a new lobby and creates it on Steam. The public/private and single
 * match/league choices set two flags, and UpdateState shows them as highlights. Update keeps the
 * start button enabled only while the title has text. Create is bound to Y unless a console input
 * field has focus. It makes a lobby for 2 members in single match or 10 in league, writes the
 * lobby data the lobby screen reads, and loads the matching lobby scene.
 */
using System.Collections.Generic;
using Steamworks;
using Ver2;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Steamworks.Data;

public class NewGameHostPanel : PopupWindow
{
    public Text Title;

    public UIHover Public;
    public UIHover Private;

    public UIHover SingleMatch;
    public UIHover League;

    public Button StartButton;

    public InputHandler Input;

    private bool IsPublic = true;
    private bool Is1v1 = true;

    void Start()
    {
        Input.BindButton(ButtonType.Y, h => NoInputAct(), Create);
        
    }

    private bool NoInputAct()
    {
        var roots = new List<GameObject>();
        SceneManager.GetActiveScene().GetRootGameObjects(roots);

        for (var i = 0; i < roots.Count; i++)
        {
            // Searches every root object, inactive children included, so pressing Y while typing
            // in any ConsoleInputField does not create a lobby.
            var inputFields = roots[i].GetComponentsInChildren<ConsoleInputField>(true);
            foreach (var input in inputFields)
            {
                if (input.isFocused)
                {
                    return false;
                }
            }
        }

        return true;
    }

    protected override void OpenInternal()
    {
        UpdateState();
    }

    public void SetPublic(bool isPublic)
    {
        IsPublic = isPublic;
        UpdateState();
    }

    public void SetSingleMatch(bool isSingle)
    {
        Is1v1 = isSingle;
        UpdateState();
    }

    public async void Create()
    {
        if (Title.text.Length == 0)
        {
            return;
        }

        // If creation fails, this returns without a message and the panel stays open.
        var lobbyOpt = await SteamMatchmaking.CreateLobbyAsync(Is1v1 ? 2 : 10);
        if (!lobbyOpt.HasValue)
        {
            return;
        }

        if (IsPublic)
        {
            lobbyOpt.Value.SetPublic();
        }
        else
        {
            lobbyOpt.Value.SetPrivate();
        }

        lobbyOpt.Value.SetJoinable(true);
        lobbyOpt.Value.SetData("GameType", Is1v1 ? "SingleMatch" : "League");
        lobbyOpt.Value.SetData("Title", Title.text);
        // IsNewGame "True" and RunCount "1" mark a fresh first run. LobbyHandler compares ready
        // marks against RunCount, and UsingChampPopup.Init reads stored champion data only when
        // RunCount is not 1.
        lobbyOpt.Value.SetData("IsNewGame", "True");
        lobbyOpt.Value.SetData("RunCount", "1");

        if (Is1v1)
        {
            SceneManager.LoadScene("SingleMatchLobbyScene");
        }
        else
        {
            SceneManager.LoadScene("LeagueLobbyScene");
        }
    }

    private void Update()
    {
        StartButton.interactable = Title.text.Length > 0;
    }

    private void UpdateState()
    {
        StartButton.interactable = Title.text.Length > 0;
        Public.Focused = IsPublic;
        Private.Focused = !IsPublic;

        SingleMatch.Focused = Is1v1;
        League.Focused = !Is1v1;
    }
}
