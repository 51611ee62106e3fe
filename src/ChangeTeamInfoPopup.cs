/*
 * Edits the name and logo saved for one AI team, chosen by ID, and stores the result in
 * CommonStore. Symbol holds the chosen logo. Positive values index the built-in LogoConfig
 * symbols. Negative values index CustomLogos counted from the end, so -1 is the last custom logo.
 * UpdatePage lays out the paged selector grid from this value, and Select, AddLogo and
 * RemoveCustomLogo keep Symbol consistent as the list changes. Pad buttons are bound in Start and
 * ignored while a console input field has focus.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class ChangeTeamInfoPopup : Ver2.PopupWindow, IProfilePanel
{
    public Config Config;
    public TeamLogoConfig LogoConfig;
    public InputHandler Input;
    public TeamLogoImage Logo;

    public int Symbol = 1;
    public Text LeftPage;
    public Text RightPage;
    public GameObject Left;
    public GameObject Right;
    public Text TeamName;
    public ConsoleInputField TeamNameInput;
    public UnityEngine.UI.Image PreLogo;
    public UnityEngine.UI.Text PreName;

    public List<NewGameSymbolSelector> Symbols;
    private int SymbolPage;

    public int ID;
    public GameObject RemoveSlot;

    public void LeftSymbol()
    {
        if (SymbolPage == 0) return;
        --SymbolPage;
        UpdatePage();
    }

    public void RightSymbol()
    {
        // Stops on the last page, because slot values run from 0 to custom count plus built-in
        // count minus one: with 8 slots, 3 custom logos and 20 symbols, page 2 is last since 3 * 8
        // = 24 >= 23.
        if ((SymbolPage + 1) * Symbols.Count >= LogoConfig.Symbol.Count + CommonStore.Data.CustomLogos.Count) return;
        ++SymbolPage;
        UpdatePage();
    }

    public void UpdatePage()
    {
        // The remove control is shown only while a custom logo is selected.
        RemoveSlot.SetActive(Symbol < 0);
        if(Symbol > 0)
        {
            Logo.Init(Symbol);
        }
        else
        {
            // A negative Symbol counts back from the end of CustomLogos: with Count 3, Symbol -1
            // gives index 2.
            Logo.Init(CommonStore.Data.CustomLogos[CommonStore.Data.CustomLogos.Count + Symbol].Logo);
        }

        LeftPage.text = $"{SymbolPage}";
        // At page index 1 the two labels read 1 and 3.
        RightPage.text = $"{SymbolPage + 2}";

        Left.SetActive(SymbolPage!=0);
        Right.SetActive((SymbolPage + 1) * Symbols.Count < LogoConfig.Symbol.Count + CommonStore.Data.CustomLogos.Count);

        for (int i = 0; i < Symbols.Count; ++i)
        {
            // Slot value 0 is the custom-logo button. Values 1 to Count map to custom logos -1 to
            // -Count, and the rest map to built-in symbols. With 3 custom logos, value 4 becomes
            // symbol 1.
            var value = (SymbolPage * Symbols.Count) + i;

            if (value == 0)
            {
                Symbols[i].InitCustomButton(this);
            }
            else if(value <= CommonStore.Data.CustomLogos.Count)
            {
                Symbols[i].Init(this, -value, Symbol);
            }
            else
            {
                Symbols[i].Init(this, (value - CommonStore.Data.CustomLogos.Count), Symbol);
            }
        }
    }

    public void Select(int data)
    {
        Symbol = data;
        UpdatePage();
    }

    public void Open(int id)
    {
        ID = id;
        Open();
    }

    protected override void OpenInternal()
    {
        var teamConfig = Config.FindTeamBySymbol(ID);
        var preData = CommonStore.Data.AITeamData?.GetData(ID);
        // Saved override data takes priority and returns early, so the default name and UpdatePage
        // are skipped.
        if(preData != null)
        {
            PreLogo.sprite = preData.Logo.Logo;
            PreName.text = preData.Name;

            TeamNameInput.SetTextWithoutNotify(preData.Name);

            return;
        }

        PreLogo.sprite = Config.TeamLogo.Symbol[teamConfig.Symbol];
        PreName.text = I18n.Info.Table.Get(teamConfig.Name);

        TeamNameInput.SetTextWithoutNotify(I18n.Info.Table.Get(teamConfig.Name));
        UpdatePage();
    }

    void Start()
    {
        // NoInputAct guards every binding, so these buttons do nothing while a text field is being
        // typed in.
        Input.BindButton(ButtonType.LB, p => NoInputAct(), LeftSymbol);
        Input.BindButton(ButtonType.RB, p => NoInputAct(), RightSymbol);
        Input.BindButton(ButtonType.Y, (p) => NoInputAct(), Change);
        Input.BindButton(ButtonType.View, (p) => NoInputAct(), Close);
        Input.BindButton(ButtonType.X, (p) => NoInputAct(), RemoveCustomLogo);
        UpdatePage();
    }

    bool NoInputAct()
    {
        // Searches all root objects of the active scene, including inactive children, for any
        // focused ConsoleInputField.
        List<GameObject> rootObjects = new List<GameObject>();
        SceneManager.GetActiveScene().GetRootGameObjects(rootObjects);

        for (int i = 0; i < rootObjects.Count; ++i)
        {
            var inputFields = rootObjects[i].GetComponentsInChildren<ConsoleInputField>(true);
            foreach (var inputField in inputFields)
            {
                if(inputField.isFocused)
                {
                    return false;
                }
            }
        }

        return true;
    }

    public void Change()
    {
        // An empty name is refused, and the AI team list is created the first time a change is
        // saved.
        if(TeamName.text.Length==0) return;
        if (CommonStore.Data.AITeamData == null)
        {
            CommonStore.Data.AITeamData = new AITeamListData();
        }

        // The logo is copied into new CustomLogoData, either from the built-in sprite or from the
        // custom logo's raw data. It is then stored under ID and saved.
        CustomLogoData logo = Symbol > 0 ? new CustomLogoData(LogoConfig.Symbol[Symbol]) : new CustomLogoData(CommonStore.Data.CustomLogos[CommonStore.Data.CustomLogos.Count + Symbol].RawData);

        CommonStore.Data.AITeamData.Add(ID, TeamName.text, logo);
        CommonStore.Save();

        Close();
    }

    public void AddLogo(int count)
    {
        // Lowering Symbol by count keeps Count + Symbol, the selected logo's index, unchanged as
        // count logos are added: Count 3, Symbol -1 (index 2) becomes Count 5, Symbol -3.
        if (Symbol < 0)
        {
            Symbol -= count;
        }
    }

    public void RemoveCustomLogo()
    {
        if (Symbol >= 0) return;

        CommonStore.Data.RemoveLogo(CommonStore.Data.CustomLogos.Count + Symbol);
        // After removal the same Symbol points one place later. If that falls before the start, it
        // is clamped to the first logo: Count 3, Symbol -3 removes index 0, then 2 - 3 < 0 sets
        // Symbol to -2.
        if(CommonStore.Data.CustomLogos.Count + Symbol < 0)
        {
            Symbol = -CommonStore.Data.CustomLogos.Count;
        }

        // This holds only when Symbol is not negative, which after the clamp means the list became
        // empty and Symbol is 0, so the first built-in symbol is selected.
        if(CommonStore.Data.CustomLogos.Count + Symbol >= CommonStore.Data.CustomLogos.Count)
        {
            Select(1);
        }
        else
        {
            Select(Symbol);
        }
    }

    public void SelectHair(int data)
    {
    }

    public void Init()
    {
        // Selects the symbol equal to ID and restores the team's default translated name.
        Symbol = ID;
        var teamConfig = Config.FindTeamBySymbol(ID);
        TeamNameInput.SetTextWithoutNotify(I18n.Info.Table.Get(teamConfig.Name));
        UpdatePage();
    }
}
