/*
 * Boots the title screen. Awake settles the language preference and the NewGamePlus flag, loads
 * prediction model data and creates the global Store. It then starts the music, pushes the main
 * button group onto the focus stack and binds controller buttons. Credit and settings open only
 * from the main or multiplayer button layer. B and Escape step back through the focus stack unless
 * a console input field has focus.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using SFB;
using Steamworks;
using Syvovan.UI;
using Ver2;
using Banpick.ML;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.SceneManagement;


public class TitleHandler : MonoBehaviour
{
    public Config Config;
    public CanvasGroup Buttons;
    public CanvasGroup MultiButtons;
    public AudioClip BGM;
    public InputHandler Input;
    public Credit Credit;
    public PopupWindow Setting;
    public TextAsset Model2;
    public TextAsset Model3;
    public TextAsset Model4;

    void Awake()
    {
        // InitLang runs first so that Language is stored before anything reads I18n.Table.
        InitLang();
        InitPlus();
        PredictionModel.SetRawData(Model2.bytes, Model3.bytes, Model4.bytes);

        Store.Global = new (Config, "");

        AudioHandler.PlayBGM(BGM);

        Syvovan.UI.FocusStack.Push(Buttons, false);

        // X
        Input.BindButton(ButtonType.X, 0, OpenCredit);

        // Menu
        Input.BindButton(ButtonType.Menu, 0, OpenSetting);
        
        // B
        Input.BindButton(ButtonType.B, h => NoInputAct(), Close);
        Input.BindButton(ButtonType.ESC, h => NoInputAct(), Close);
    }

    public void TestConnect()
    {
        NetworkHandler.Instance.Connect(SteamClient.SteamId, true);
    }

    private bool NoInputAct()
    {
        List<GameObject> rootGames = new();
        SceneManager.GetActiveScene().GetRootGameObjects(rootGames);
        // Includes inactive children, so every console input field in the active scene is checked.
        for (int i = 0; i < rootGames.Count; ++i)
        {
            var inputs = rootGames[i].GetComponentsInChildren<ConsoleInputField>(true);
            foreach (var input in inputs)
            {
                if (input.isFocused)
                    return false;
            }
        }
        
        return true;
    }

    void Close()
    {
        // 멀티는 자체적으로
        if (Syvovan.UI.FocusStack.Top == MultiButtons)
        {
            MultiButtons.GetComponent<MultiplayerButtons>().Close();
            return;
        }
        
        if (!Syvovan.UI.FocusStack.Context)
        {
            return;
        }
        
        // A NewGamePanel on top closes through its own Close; any other layer is popped.
        var ng = Syvovan.UI.FocusStack.Top.GetComponent<NewGamePanel>();
        if (ng)
            ng.GetComponent<NewGamePanel>().Close();
        else
            Syvovan.UI.FocusStack.Pop(true);

        // When nothing holds input focus, the new top element is refocused so the controller still
        // has a target.
        if (!InputHandler.Focused)
            Syvovan.UI.FocusStack.Top.GetComponent<UIElement>().TriggerFocus();
    }

    void InitPlus()
    {
        // Once the flag is 1 it is never recomputed; while it is 0, the scan repeats on each title
        // load.
        if (FileHandler.GetPrefsInt("NewGamePlus", 0) > 0)
            return;

        // Counts files matching *.tfm whose file names end in .tfm; any match sets the flag to 1.
        var patch = FileHandler.GetFiles("*.tfm")
            .Select(p => Path.GetFileName(p))
            .Where(p => p.EndsWith(".tfm")).Count();

        FileHandler.SetPrefsInt("NewGamePlus", patch > 0 ? 1 : 0);
    }

    void OpenCredit()
    {
        if (Syvovan.UI.FocusStack.Top != Buttons
            && Syvovan.UI.FocusStack.Top != MultiButtons)
            return;
        Credit.Open();
    }

    void OpenSetting()
    {
        if (Syvovan.UI.FocusStack.Top != Buttons
            && Syvovan.UI.FocusStack.Top != MultiButtons)
            return;
        Setting.Open();
    }

    void InitLang()
    {
        var lang = FileHandler.GetPrefsString("Language", "");
        // An existing choice is kept; only a first run derives it from the system language,
        // falling back to en.
        if (lang != "")
            return;

        switch (Application.systemLanguage)
        {
        case SystemLanguage.Korean:     FileHandler.SetPrefsString("Language", "ko"); break;
        case SystemLanguage.ChineseSimplified: FileHandler.SetPrefsString("Language", "zh-Hans"); break;
        case SystemLanguage.ChineseTraditional: FileHandler.SetPrefsString("Language", "zh-Hant"); break;
        case SystemLanguage.Russian:    FileHandler.SetPrefsString("Language", "ru"); break;
        case SystemLanguage.Japanese:   FileHandler.SetPrefsString("Language", "ja"); break;
        case SystemLanguage.German:     FileHandler.SetPrefsString("Language", "de"); break;
        default:                        FileHandler.SetPrefsString("Language", "en"); break;
        }
    }
}
