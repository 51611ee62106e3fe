/*
 * Lets the player edit the team name, logo, coach name and coach hair, browsing logos and hairs in
 * pages of a fixed number of selector slots. Symbol encodes the logo choice: a positive value is a
 * built-in logo and a negative value is a custom logo. Page buttons and selector callbacks change
 * SymbolPage, HairPage, Symbol or Hair, then redraw through UpdatePage or UpdateHair. Change
 * writes the choices back to the stored team and today's data, refreshes the header and coach, and
 * closes the popup.
 */
using System.Collections.Generic;
using Syvovan;
using UnityEngine;
using UnityEngine.UI;

public class ChangeProfilePopup : Ver2.PopupWindow, IProfilePanel
{
    public Config Config;

    public TeamLogoConfig LogoConfig;
    public HairConfig HairConfig;

    public InputHandler Input;

    public TeamLogoImage Logo;

    /// <summary>
    /// A negative value picks custom logo CustomLogos.Count + Symbol. With 3 custom logos, -1 is
    /// the last entry (index 2) and -3 is the first (index 0).
    /// </summary>
    public int Symbol = 1;

    public Text LeftPage;

    public Text RightPage;

    public GameObject Left;

    public GameObject Right;

    public Text TeamName;
    public Image PreLogo;
    public Text PreName;

    public Image PreHair;
    public Text PreCoach;

    public Image HairImage;
    public Text CoachName;

    public Text LeftHairPage;

    public Text RightHairPage;

    public GameObject LeftHairButton;

    public GameObject RightHairButton;

    public List<NewGameSymbolSelector> Symbols;

    public List<NewGameHairSelector> Hairs;

    private int SymbolPage;

    private int HairPage;

    public int Hair;

    public GameObject RemoveSlot;

    public void LeftSymbol()
    {
        if (SymbolPage == 0)
        {
            return;
        }

        SymbolPage--;
        UpdatePage();
    }

    public void RightSymbol()
    {
        // Stops once the next page would start at or past the combined built-in and custom count.
        // For example, with 6 slots, 10 built-in and 2 custom logos, page 0 can advance, but page
        // 1 (slots 6 to 11) is the last page.
        if ((SymbolPage + 1) * Symbols.Count >= LogoConfig.Symbol.Count + CommonStore.Data.CustomLogos.Count)
        {
            return;
        }

        SymbolPage++;
        UpdatePage();
    }
    
    public void UpdatePage()
    {
        RemoveSlot.SetActive(Symbol < 0);
        if (Symbol > 0)
        {
            Logo.Init(Symbol);
        }
        else
        {
            Logo.Init(CommonStore.Data.CustomLogos[CommonStore.Data.CustomLogos.Count + Symbol].Logo);
        }
        
        LeftPage.text = string.Format("{0}", SymbolPage);
        RightPage.text = string.Format("{0}", SymbolPage + 2);
        Left.SetActive(SymbolPage != 0);
        Right.SetActive((SymbolPage + 1) * Symbols.Count < LogoConfig.Symbol.Count + CommonStore.Data.CustomLogos.Count);

        // Slot order: overall index 0 is the custom-logo button, indexes 1 to CustomLogos.Count
        // map to symbols -1, -2 and so on, and later indexes map to built-in symbols counted from
        // 1. With 2 custom logos, index 3 shows built-in logo 1.
        for (int i = 0; i < Symbols.Count; i++)
        {
            var index = SymbolPage * Symbols.Count + i;
            if (index == 0)
            {
                Symbols[i].InitCustomButton(this);
            }
            else if (index <= CommonStore.Data.CustomLogos.Count)
            {
                Symbols[i].Init(this, -index, Symbol);
            }
            else
            {
                Symbols[i].Init(this, index - CommonStore.Data.CustomLogos.Count, Symbol);
            }
        }
    }

    public void Select(int data)
    {
        Symbol = data;
        UpdatePage();
    }

    public void LeftHair()
    {
        if (HairPage == 0)
        {
            return;
        }

        HairPage--;
        UpdateHair();
    }

    public void RightHair()
    {
        if ((HairPage + 1) * Hairs.Count >= HairConfig.Hairs.Count)
        {
            return;
        }

        HairPage++;
        UpdateHair();
    }

    protected override void OpenInternal()
    {
        // The Pre widgets show the values already stored for record 0, while the editable side is
        // redrawn from Symbol and Hair.
        var team = Store.Global.Get<TeamInfo>(0);
        PreLogo.sprite = team.Logo;
        PreName.text = team.Name;
        PreHair.sprite = HairConfig.Hairs[Store.Global.Get<TodayData>(0).CoachHair];
        PreCoach.text = Store.Global.Get<TodayData>(0).CoachName;
        UpdatePage();
        UpdateHair();
    }

    private void UpdateHair()
    {
        // Hair slots map straight to HairConfig.Hairs indexes (page * slots + i), with no custom
        // entries in between.
        HairImage.sprite = HairConfig.Hairs[Hair];
        LeftHairPage.text = string.Format("{0}", HairPage);
        RightHairPage.text = string.Format("{0}", HairPage + 2);
        LeftHairButton.SetActive(HairPage != 0);
        RightHairButton.SetActive((HairPage + 1) * Hairs.Count < HairConfig.Hairs.Count);

        for (int i = 0; i < Hairs.Count; i++)
        {
            Hairs[i].Init(this, HairPage * Hairs.Count + i, Hair);
        }
    }

    public void SelectHair(int data)
    {
        Hair = data;
        UpdateHair();
    }

    public InGameManager InGameManager;

    private void Start() {
        // Each binding passes NoInputAct as its first callback; it returns false while any
        // ConsoleInputField in the active scene has focus.
        Input.BindButton(ButtonType.LB, (h) => NoInputAct(), LeftSymbol);
        Input.BindButton(ButtonType.RB, (h) => NoInputAct(), RightSymbol);
        Input.BindButton(ButtonType.LT, (h) => NoInputAct(), LeftHair);
        Input.BindButton(ButtonType.RT, (h) => NoInputAct(), RightHair);
        Input.BindButton(ButtonType.Y, (h) => NoInputAct(), Change);
        Input.BindButton(ButtonType.View, (h) => NoInputAct(), Close);
        Input.BindButton(ButtonType.X, (h) => NoInputAct(), RemoveCustomLogo);

        UpdatePage();
        UpdateHair();
    }

    private bool NoInputAct()
    {
        var root = new List<GameObject>();
        UnityEngine.SceneManagement.SceneManager.GetActiveScene().GetRootGameObjects(root);
        for (int i = 0; i < root.Count; i++)
        {
            // Passing true also searches inactive children.
            var inputs = root[i].GetComponentsInChildren<ConsoleInputField>(true);
            foreach (var input in inputs)
            {
                if (input.isFocused)
                {
                    return false;
                }
            }
        }
        return true;
    }

    public void Change()
    {
        // An empty team or coach name aborts the whole change and leaves every stored field
        // untouched.
        if (TeamName.text.Length == 0)
        {
            return;
        }

        if (CoachName.text.Length == 0)
        {
            return;
        }

        var team = Store.Global.Get<TeamInfo>(0);

        // 팀명 변경
        team.ChangedKey = TeamName.text;

        // 심볼 변경
        team.Symbol = Symbol;
        // For a custom choice, the team also gets a new CustomLogoData built from the selected
        // entry's RawData.
        if (team.Symbol < 0)
        {
            team.CustomLogo = new CustomLogoData(CommonStore.Data.CustomLogos[CommonStore.Data.CustomLogos.Count + team.Symbol].RawData);
        }

        // 헤어스타일 변경
        team.Hair = Hair;
        // Hair is written to both the team and today's coach data; OpenInternal reads the coach
        // data for its preview.
        Store.Global.Get<TodayData>(0).CoachHair = Hair;
        
        // 코치명 변경
        Store.Global.Get<TodayData>(0).CoachName = CoachName.text;

        HeaderLogo.sprite = team.Logo;
        HeaderTeam.text = team.Name;
        InGameManager.House.Coach.UpdateInfo();
        Close();
    }

    public Image HeaderLogo;

    public Text HeaderTeam;

    /// <summary>
    /// Keeps a selected custom logo on the same list index when count logos are added, because
    /// Count + Symbol stays fixed. For example, 3 logos with Symbol -1 (index 2) become 5 logos
    /// with Symbol -3, which is still index 2. Built-in selections are left as they are.
    /// </summary>
    public void AddLogo(int count)
    {
        if (Symbol < 0)
        {
            Symbol -= count;
        }
    }

    public void RemoveCustomLogo()
    {
        if (Symbol >= 0)
        {
            return;
        }

        // Removing an entry shifts Count + Symbol down by one, so the earlier entry becomes
        // selected: 3 logos with Symbol -1 (index 2) leave 2 logos at index 1. Removing index 0
        // gives -1, which is clamped back to index 0. Removing the only logo makes Symbol 0, which
        // falls back to built-in logo 1.
        CommonStore.Data.RemoveLogo(CommonStore.Data.CustomLogos.Count + Symbol);
        if (CommonStore.Data.CustomLogos.Count + Symbol < 0)
        {
            Symbol = -CommonStore.Data.CustomLogos.Count;
        }
        if (CommonStore.Data.CustomLogos.Count + Symbol >= CommonStore.Data.CustomLogos.Count)
        {
            Select(1);
        }
        else
        {
            Select(Symbol);
        }
    }
}
