/*
 * Panel for hosting a loaded game. It holds the lobby title and the public/private choice, which
 * LoadMultiGameUI reads when it creates the Steam lobby. The start button and the two option
 * highlights follow the panel state through UpdateState and Update.
 */
using Syvovan.UI;
using Steamworks;
using Steamworks.Data;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Ver2;

public class LoadGameHostPanel : PopupWindow
{
    /// <summary>
    /// Read by LoadMultiGameUI.CreateAsync to choose between a public and a private lobby.
    /// </summary>
    public bool IsPublic = true;
    public Text Title;
    public UIHover Public;
    public UIHover Private;

    public Button StartButton;

    public InputHandler Input;

    private void Start()
    {
        Input.BindButton(ButtonType.Y, NoInputAct, Create);
    }

    /// <summary>
    /// Scans every ConsoleInputField under the active scene's roots, including inactive ones. It
    /// returns false as soon as one has focus, otherwise true.
    /// </summary>
    private bool NoInputAct(InputHandler h)
    {
        List<GameObject> Roots = new List<GameObject>();
        UnityEngine.SceneManagement.SceneManager.GetActiveScene().GetRootGameObjects(Roots);
        for (int i = 0; i < Roots.Count; i++)
        {
            var fields = Roots[i].GetComponentsInChildren<ConsoleInputField>(true);
            for (int j = 0; j < fields.Length; j++)
            {
                if (fields[j].isFocused)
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

    public void Create()
    {
        if (Title.text.Length == 0) return;
    }

    private void Update()
    {
        // Rechecked every frame so the button turns on or off as the title is typed.
        StartButton.interactable = Title.text.Length > 0;
    }

    private void UpdateState()
    {
        StartButton.interactable = Title.text.Length > 0;
        // Exactly one of the two option highlights is focused.
        Public.Focused = IsPublic;
        Private.Focused = !IsPublic;
    }
}
