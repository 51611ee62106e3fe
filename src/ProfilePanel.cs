/*
 * Edits the local profile in CommonStore.Data: team name, coach name, coach hair and team logo,
 * chosen from paged selector lists. Logo IDs follow a sign rule. A positive value indexes
 * LogoConfig.Symbol, a negative value counts back from the end of CustomLogos (index Count +
 * Symbol), and slot 0 of page 0 is the custom-logo button. Picking a logo writes TeamLogo at once,
 * while the names and hair are written and saved only by UpdateProfile. Start binds the controller
 * buttons; Open pushes the panel onto FocusStack and Close pops it.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Syvovan.UI;

public class ProfilePanel : MonoBehaviour, IProfilePanel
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

    public Text TeamName;
    public Image HairImage;
    public Text CoachName;
    public Text LeftHairPage;
    public Text RightHairPage;
    public GameObject LeftHairButton;
    public GameObject RightHairButton;

    public List<NewGameSymbolSelector> Symbols;
    public List<NewGameHairSelector> Hairs;

    public MultiplayerButtons MultiButtons;

    public I18nLabel UpdateButton;

    /// <summary>
    /// These are zero-based page numbers; each page shows Symbols.Count or Hairs.Count entries.
    /// </summary>
    private int SymbolPage = 0;
    private int HairPage = 0;

    public int Hair;
    public int Symbol;

    public GameObject RemoveSlot;

    public void LeftSymbol()
    {
        if (SymbolPage == 0)
            return;
        SymbolPage--;
        UpdatePage();
    }

    public void RightSymbol()
    {
        // This blocks paging past the last page. With 8 slots, 20 config symbols and 3 custom
        // logos (23 in total), page 2 covers IDs 16 to 23, and (2+1)*8 = 24 ≥ 23 stops the move.
        if ((SymbolPage + 1) * Symbols.Count >= LogoConfig.Symbol.Count + CommonStore.Data.CustomLogos.Count)
            return;
        SymbolPage++;
        UpdatePage();
    }

    public void RemoveCustomLogo()
    {
        if (Symbol >= 0)
            return;
        // With 3 custom logos, Symbol -1 removes index 2, the last one.
        CommonStore.Data.RemoveLogo(CommonStore.Data.CustomLogos.Count + Symbol);
        // This clamps Symbol so that Count + Symbol stays at or above zero. For example, Symbol -3
        // with 3 logos removes index 0, leaving Count 2; then -3 + 2 < 0, so Symbol becomes -2.
        if (CommonStore.Data.CustomLogos.Count + Symbol < 0)
            Symbol = -CommonStore.Data.CustomLogos.Count;
        // Once the last custom logo is gone, the clamp sets Symbol to 0, this test passes, and the
        // selection falls back to config symbol 1.
        if (CommonStore.Data.CustomLogos.Count + Symbol >= CommonStore.Data.CustomLogos.Count)
        {
            Select(1);
        }
        else
        {
            Select(Symbol);
        }
    }

    public void UpdatePage()
    {
        RemoveSlot.SetActive(Symbol < 0);
        Logo.Init(CommonStore.Data.TeamLogo.Logo);
        LeftPage.text = $"{SymbolPage}";
        // The labels show the neighbouring pages one-based: page 0, shown as 1, gets labels 0 and
        // 2.
        RightPage.text = $"{SymbolPage + 2}";
        Left.SetActive(SymbolPage != 0);
        Right.SetActive((SymbolPage + 1) * Symbols.Count < LogoConfig.Symbol.Count + CommonStore.Data.CustomLogos.Count);

        for (int i = 0; i < Symbols.Count; i++)
        {
            // Slot IDs run on across pages. ID 0 is the custom button, IDs 1 to Count map to -id,
            // and higher IDs map to config symbols starting at 1. With 3 custom logos, ID 2 maps
            // to -2 (CustomLogos[1]) and ID 5 maps to symbol 2.
            int id = SymbolPage * Symbols.Count + i;
            if (id == 0)
            {
                Symbols[i].InitCustomButton(this);
                continue;
            }
            if (id <= CommonStore.Data.CustomLogos.Count)
            {
                Symbols[i].Init(this, -id, Symbol);
            }
            else
            {
                Symbols[i].Init(this, id - CommonStore.Data.CustomLogos.Count, Symbol);
            }
        }
    }

    public void Select(int data)
    {
        Symbol = data;
        if (Symbol > 0)
        {
            // A config symbol is wrapped in a new CustomLogoData; a custom logo is taken straight
            // from the list.
            CommonStore.Data.TeamLogo = new CustomLogoData(LogoConfig.Symbol[Symbol]);
        }
        else
        {
            CommonStore.Data.TeamLogo = CommonStore.Data.CustomLogos[CommonStore.Data.CustomLogos.Count + Symbol];
        }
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
        // Hair paging works like symbol paging, but over HairConfig.Hairs alone.
        if ((HairPage + 1) * Hairs.Count >= HairConfig.Hairs.Count)
            return;
        HairPage++;
        UpdateHair();
    }

    void UpdateHair()
    {
        HairImage.sprite = HairConfig.Hairs[Hair];
        LeftHairPage.text = $"{HairPage}";
        RightHairPage.text = $"{HairPage + 2}";
        LeftHairButton.SetActive(HairPage != 0);
        RightHairButton.SetActive((HairPage + 1) * Hairs.Count < HairConfig.Hairs.Count);

        for (int i = 0; i < Hairs.Count; i++)
        {
            // The hair ID is the flat index HairPage * Hairs.Count + i into HairConfig.Hairs.
            Hairs[i].Init(this, HairPage * Hairs.Count + i, Hair);
        }
    }

    public void SelectHair(int data)
    {
        Hair = data;
        UpdateHair();
    }

    void Start()
    {
        // Each binding also takes a lambda returning NoInputAct(), which is true only while no
        // ConsoleInputField in the active scene has focus.
        Input.BindButton(ButtonType.LB, (h) => NoInputAct(), LeftSymbol);
        Input.BindButton(ButtonType.RB, (h) => NoInputAct(), RightSymbol);
        Input.BindButton(ButtonType.LT, (h) => NoInputAct(), LeftHair);
        Input.BindButton(ButtonType.RT, (h) => NoInputAct(), RightHair);
        Input.BindButton(ButtonType.Y, (h) => NoInputAct(), UpdateProfile);
        Input.BindButton(ButtonType.View, (h) => NoInputAct(), Close);
        Input.BindButton(ButtonType.X, (h) => NoInputAct(), RemoveCustomLogo);

        UpdatePage();
        UpdateHair();
    }

    bool NoInputAct()
    {
        List<GameObject> roots = new List<GameObject>();
        // Every call scans all root objects of the active scene, inactive children included.
        UnityEngine.SceneManagement.SceneManager.GetActiveScene().GetRootGameObjects(roots);

        for (int i = 0; i < roots.Count; i++)
            foreach (ConsoleInputField input in roots[i].GetComponentsInChildren<ConsoleInputField>(true))
                if (input.isFocused)
                    return false;
        return true;
    }

    public void UpdateProfile()
    {
        // An empty team or coach name leaves the panel open and saves nothing.
        if (TeamName.text.Length == 0)
            return;
        if (CoachName.text.Length == 0)
            return;
        CommonStore.Data.TeamName = TeamName.text;
        CommonStore.Data.CoachName = CoachName.text;
        CommonStore.Data.CoachHair = Hair;
        // Setting this flag makes the next Open label the button "change" instead of "create".
        CommonStore.Data.IsInitProfile = true;
        CommonStore.Save();
        MultiButtons.UpdateProfile();
        Close();
    }

    public void Open()
    {
        FocusStack.Push(GetComponent<CanvasGroup>(), true);

        // A logo without RawData is replaced by config symbol 1 before anything is shown.
        if (CommonStore.Data.TeamLogo.RawData == null)
        {
            CommonStore.Data.TeamLogo = new CustomLogoData(LogoConfig.Symbol[1]);
        }

        TeamName.text = CommonStore.Data.TeamName;
        CoachName.text = CommonStore.Data.CoachName;
        SelectHair(CommonStore.Data.CoachHair);

        if (CommonStore.Data.IsInitProfile)
        {
            UpdateButton.text = "multiplayer.profile.change";
        }
        else
        {
            UpdateButton.text = "multiplayer.profile.create";
        }

        GetComponent<UIElement>().TriggerFocus();
    }

    public void AddLogo(int count)
    {
        // This keeps Count + Symbol unchanged as Count grows by count: Symbol -1 with 3 logos,
        // plus 2 added, becomes -3, still index 2.
        if (Symbol < 0)
            Symbol -= count;
    }

    public void Close() => FocusStack.Pop(true);
}
