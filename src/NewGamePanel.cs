/*
 * Runs the new-game setup, where the player pages through team logos and hairs, names the team and
 * coach, then starts. Symbol encodes the chosen logo: positive values index LogoConfig.Symbol, and
 * negative ones count back from the end of CommonStore.Data.CustomLogos. UpdatePage and UpdateHair
 * redraw the grids from the page fields and the current choice. The selector cells call back
 * through IProfilePanel. StartGame names a new save slot, creates a Store for it, builds the team
 * and loads the in-game scene.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using SFB;
using UnityEngine.SceneManagement;

public class NewGamePanel : MonoBehaviour, IProfilePanel
{
    public Config Config;
    public TeamLogoConfig LogoConfig;
    public HairConfig HairConfig;

    public InputHandler Input;

    public TeamLogoImage Logo;

    public Text LeftPage;
    public Text RightPage;

    public GameObject Left;
    public GameObject Right;

    public string TitleScene;

    public Text TeamName;
    public Image HairImage;
    public Text CoachName;

    public Text LeftHairPage;
    public Text RightHairPage;

    public GameObject LeftHairButton;
    public GameObject RightHairButton;

    public int Symbol = 1;



    public void LeftSymbol()
    {
        if (SymbolPage == 0)
            return;

        SymbolPage--;
        UpdatePage();
    }

    public void RightSymbol()
    {
        // The import button takes the cell of built-in logo 0, which is never shown, so the cells
        // number the built-in and custom logos together.
        if ((SymbolPage + 1) * Symbols.Count >= LogoConfig.Symbol.Count + CommonStore.Data.CustomLogos.Count)
            return;

        SymbolPage++;
        UpdatePage();
    }

    public void UpdatePage()
    {
        RemoveSlot.SetActive(Symbol < 0);

        // A negative Symbol maps to CustomLogos[Count + Symbol], so with 3 custom logos, -1 is
        // index 2 and -3 is index 0.
        if (Symbol > 0)
            Logo.Init(Symbol);
        else
            Logo.Init(CommonStore.Data.CustomLogos[CommonStore.Data.CustomLogos.Count + Symbol].Logo);

        // The labels show the neighbouring page numbers counted from 1.
        LeftPage.text = $"{SymbolPage}";
        RightPage.text = $"{SymbolPage + 2}";

        Left.SetActive(SymbolPage != 0);
        Right.SetActive((SymbolPage + 1) * Symbols.Count < LogoConfig.Symbol.Count + CommonStore.Data.CustomLogos.Count);

        // Cell p is the import button when p is 0, custom logo -p for 1 up to the custom count,
        // and built-in logo p minus that count beyond it. With 2 custom logos, cells 1, 2 and 3
        // select -1, -2 and built-in 1.
        for (int i = 0; i < Symbols.Count; i++)
        {
            int p = SymbolPage * Symbols.Count + i;
            if (p == 0)
                Symbols[i].InitCustomButton(this);
            else if (p <= CommonStore.Data.CustomLogos.Count)
                Symbols[i].Init(this, -p, Symbol);
            else
                Symbols[i].Init(this, p - CommonStore.Data.CustomLogos.Count, Symbol);
        }
    }

    public void AddLogo(int count)
    {
        // Lowering a custom Symbol by count leaves Count + Symbol, the selected logo's index,
        // unchanged once count logos have been added.
        if (Symbol < 0)
            Symbol -= count;
    }

    public void RemoveCustomLogo()
    {
        if (Symbol >= 0)
            return;

        CommonStore.Data.RemoveLogo(CommonStore.Data.CustomLogos.Count + Symbol);

        // If the index falls below 0 after removal, Symbol is clamped to the first custom logo.
        // With no custom logos left it becomes 0, and the next test then falls back to built-in
        // logo 1, since that test holds exactly when Symbol is not negative.
        if (CommonStore.Data.CustomLogos.Count + Symbol < 0)
            Symbol = -CommonStore.Data.CustomLogos.Count;

        if (CommonStore.Data.CustomLogos.Count + Symbol >= CommonStore.Data.CustomLogos.Count)
            Select(1);
        else
            Select(Symbol);
    }

    public void Select(int data)
    {
        Symbol = data;
        UpdatePage();
    }

    public void LeftHair()
    {
        if (HairPage == 0)
            return;

        HairPage--;
        UpdateHair();
    }

    public void RightHair()
    {
        if ((HairPage + 1) * Hairs.Count >= HairConfig.Hairs.Count)
            return;

        HairPage++;
        UpdateHair();
    }

    void UpdateHair()
    {
        // Hair is an absolute index into HairConfig.Hairs, independent of the page shown.
        HairImage.sprite = HairConfig.Hairs[Hair];

        LeftHairPage.text = $"{HairPage}";
        RightHairPage.text = $"{HairPage + 2}";

        LeftHairButton.SetActive(HairPage != 0);
        RightHairButton.SetActive((HairPage + 1) * Hairs.Count < HairConfig.Hairs.Count);

        for (int i = 0; i < Hairs.Count; i++)
            Hairs[i].Init(this, HairPage * Hairs.Count + i, Hair);
    }

    public void SelectHair(int data)
    {
        Hair = data;
        UpdateHair();
    }

    public List<NewGameSymbolSelector> Symbols;
    public List<NewGameHairSelector> Hairs;

    private int SymbolPage;
    private int HairPage;

    public int Hair;

    [System.NonSerialized]
    TeamInfo NewTeam;

    public NewGamePlusPanel Plus;

    void Start()
    {
        NewTeam = new();

        // Every binding is gated by NoInputAct, so typing in a console input field does not
        // trigger these shortcuts.
        Input.BindButton(ButtonType.LB, h => NoInputAct(), LeftSymbol);
        Input.BindButton(ButtonType.RB, h => NoInputAct(), RightSymbol);

        Input.BindButton(ButtonType.LT, h => NoInputAct(), LeftHair);
        Input.BindButton(ButtonType.RT, h => NoInputAct(), RightHair);

        Input.BindButton(ButtonType.Y, h => NoInputAct(), StartGame);

        Input.BindButton(ButtonType.View, h => NoInputAct(), Close);

        Input.BindButton(ButtonType.X, h => NoInputAct(), RemoveCustomLogo);

        UpdatePage();
        UpdateHair();
    }

    private bool NoInputAct()
    {
        var roots = new List<GameObject>();

        SceneManager.GetActiveScene().GetRootGameObjects(roots);
        for (int i = 0; i < roots.Count; i++)
        {
            var inputs = roots[i].GetComponentsInChildren<ConsoleInputField>(true);

            foreach (var input in inputs)
                if (input.isFocused)
                    return false;
        }

        return true;
    }

    public void StartGame()
    {
        if (TeamName.text.Length == 0)
            return;

        if (CoachName.text.Length == 0)
            return;

        NewTeam.NameKey = TeamName.text;
        NewTeam.Symbol = Symbol;

        // For a custom logo, the team also stores the CustomLogos entry that Symbol points at.
        if (NewTeam.Symbol < 0)
            NewTeam.CustomLogo = CommonStore.Data.CustomLogos[CommonStore.Data.CustomLogos.Count + NewTeam.Symbol];

        // The slot file name uses the current UTC ticks and is saved as the most recent slot
        // before the new Store replaces Store.Global.
        var slotName = $"slot_{System.DateTime.UtcNow.Ticks}.tfm";
        FileHandler.SetPrefsString("RecentPlaying", slotName);
        Store.Global = new Store(Config, slotName, false);
        GameData.CreateNewGame(NewTeam, CoachName.text, Hair, Config, HairConfig, Plus ? Plus.Data : null);

        SceneManager.LoadScene("InGameScene");
    }

    public void Open()
    {
        Syvovan.UI.FocusStack.Push(GetComponent<CanvasGroup>());
    }

    public void Close()
    {
        // Without a Plus panel, closing returns to the title scene; otherwise focus moves from
        // this panel to the Plus panel.
        if (!Plus)
        {
            SceneManager.LoadScene(TitleScene);
            return;
        }

        Syvovan.UI.FocusStack.Pop();
        Syvovan.UI.FocusStack.Push(Plus.GetComponent<CanvasGroup>());
    }

    public GameObject RemoveSlot;
}
