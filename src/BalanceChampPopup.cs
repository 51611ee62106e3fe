/*
 * Lets the lobby host edit per-champion stat offsets held in a BalanceChampData, and shows them
 * read-only to guests or in a continued league. Init picks where Data comes from: a saved league,
 * a fresh default, or the lobby's base64 "BalanceChamp" value. OpenInternal rebuilds the slot list
 * and picks host or guest widgets, and Close writes Data back to the lobby. Each edit method takes
 * the PatchData that Data.GetData returns for Selected and changes one field. It then re-inits
 * HostStat, GuestStat and the matching slot so all three show the same numbers. Save and Load
 * exchange Data as JSON files through a native file dialog.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;

using Newtonsoft.Json;

using SFB;
using Syvovan.UI;

using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.UI;


public class BalanceChampPopup : Ver2.PopupWindow
{
    public Config Config;
    public UsingChampPopup Using;
    public UILayoutConfig LayoutConfig;
    public List<Button> TagButtons;
    public InputHandler Input;
    public UIList View;
    public Text NameLabel;
    public I18nLabel ChampName;
    public ViewChampStat Default;
    public ViewChampStat GuestStat;
    public ViewChampStat HostStat;

    public GameObject Buttons;
    public GameObject SlotPrefab;

    ChampionCategory NowCategory;

    public BalanceChampData Data;
    public string Selected;

    void Start()
    {
        // Each binding fires only while this popup's CanvasGroup is on top of FocusStack, so the
        // buttons do nothing while another window covers it.
        Input.BindButton(ButtonType.B, (h) => FocusStack.Top == GetComponent<CanvasGroup>(), Close);
        Input.BindButton(ButtonType.ESC, (h) => FocusStack.Top == GetComponent<CanvasGroup>(), Close);
        Input.BindButton(ButtonType.LB, (h) => FocusStack.Top == GetComponent<CanvasGroup>(), OnLB);
        Input.BindButton(ButtonType.RB, (h) => FocusStack.Top == GetComponent<CanvasGroup>(), OnRB);

        // Data must already hold at least one champion when Start runs, or this index throws.
        SelectChamp(Data.Champions[0].Name);
        UpdateNameLabel();
    }

    public void Save()
    {
        string path = StandaloneFileBrowser.SaveFilePanel("Save File", "", "custom", "tfmbc");
        // An empty path means the dialog was cancelled.
        if (path == "") return;

        using (FileStream stream = File.Create(path))
        {
            // FileName becomes the base name of the chosen path, so a file "custom.tfmbc" is
            // labelled "custom".
            Data.FileName = Path.GetFileNameWithoutExtension(path);

            using (StreamWriter writer = new StreamWriter(stream))
                writer.Write(JsonConvert.SerializeObject(Data));
        }

        UpdateNameLabel();
    }

    public void Load()
    {
        string[] paths = StandaloneFileBrowser.OpenFilePanel("Load File", "", "tfmbc", false);
        // No chosen file means cancel; otherwise only the first path is read.
        if (paths.Length == 0) return;

        using (StreamReader reader = File.OpenText(paths[0]))
        {
            // The loaded object replaces Data, and the file's own name then overrides any FileName
            // stored inside it.
            Data = JsonConvert.DeserializeObject<BalanceChampData>(reader.ReadToEnd());
            Data.FileName = Path.GetFileNameWithoutExtension(paths[0]);
        }

        // The views still hold the old patches, so they are rebuilt for the current Selected and
        // the slot list is redrawn with the new data.
        var champion = Config.Game.GetChampionByName(Selected);
        // Default gets a new PatchData built from the name, not one taken from Data, so loaded or
        // edited offsets do not reach it.
        Default.Init(champion, new PatchData(Selected));
        GuestStat.Init(champion, Data.GetData(Selected));
        HostStat.Init(champion, Data.GetData(Selected));

        InitSlots(NowCategory);
        UpdateNameLabel();
    }

    public void SelectChamp(string name)
    {
        // Selected is set first because the edit methods and each slot's highlight read it.
        Selected = name;

        var ch = Config.Game.GetChampionByName(Selected);
        ChampName.text = ch.NameKey;

        Default.Init(ch, new PatchData(name));
        GuestStat.Init(ch, Data.GetData(name));
        HostStat.Init(ch, Data.GetData(name));
    }

    public void Init()
    {
        // The host's source depends on lobby strings: "IsNewGame" equal to "False" means a
        // continued league, whose stored BalanceData is reused; anything else starts a fresh
        // default.
        if (NetworkHandler.Instance.IsLobbyOwner)
        {
            if (NetworkHandler.Instance.NowLobby.GetData("IsNewGame") == "False")
            {
                var multiData = Store.Global.Get<MultiplayData>(0);
                Data = multiData.League.BalanceData;
            }
            else
            {
                Data = new BalanceChampData();
                Data.Init();
            }

            // When "RunCount" is not "1", the value already in the lobby replaces whichever source
            // was picked above; either way the result is published back to the lobby.
            if (NetworkHandler.Instance.NowLobby.GetData("RunCount") != "1")
            {
                string base64 = NetworkHandler.Instance.NowLobby.GetData("BalanceChamp");
                Data = BalanceChampData.FromBase64(base64);
            }

            NetworkHandler.Instance.NowLobby.SetData("BalanceChamp", BalanceChampData.ToBase64(Data));
        }
        else
        {
            string base64 = NetworkHandler.Instance.NowLobby.GetData("BalanceChamp");

            // A guest with no published value yet gets a fresh default instead of decoding an
            // empty string.
            if (base64 == "")
            {
                Data = new BalanceChampData();
                Data.Init();
            }
            else
            {
                Data = BalanceChampData.FromBase64(base64);
            }
        }

        UpdateNameLabel();
    }

    void UpdateNameLabel()
    {
        // Only a null FileName shows the placeholder; an empty string is shown as it is.
        if (Data.FileName == null)
        {
            NameLabel.text = "[Custom Setting]";
            return;
        }

        NameLabel.text = Data.FileName;
    }

    public void InitChampion()
    {
        // The patch is fetched again after Data.InitData, so the views pick up whatever it now
        // holds; Default is left alone because its PatchData never comes from Data.
        Data.InitData(Selected);
        var ch = Config.Game.GetChampionByName(Selected);

        var patch = Data.GetData(Selected);
        HostStat.Init(ch, patch);
        GuestStat.Init(ch, patch);
        InitSelectedSlot(ch, patch);
    }

    /// <summary>
    /// The slot list shows one category, so the selected fighter may have no slot to refresh.
    /// </summary>
    void InitSelectedSlot(ChampionInfo ch, PatchData patch)
    {
        var slot = View.Data.Find(obj => obj.GetComponent<BalanceChampSlot>().ChampName == Selected);
        if (slot != null) slot.GetComponent<BalanceChampSlot>().Init(this, ch, patch);
    }

    /// <summary>
    /// Reads a typed stat; empty or non-numeric text restores the shown values instead.
    /// </summary>
    bool Typed(InputField input, out int typed)
    {
        if (int.TryParse(input.text, out typed)) return true;
        HostStat.Init(Config.Game.GetChampionByName(Selected), Data.GetData(Selected));
        return false;
    }

    public void ChangeAttack()
    {
        // The field shows the value divided by 10. For example, typing 25 gives 250, kept within
        // 10..9990. Empty or non-numeric text restores the shown value.
        if (!Typed(HostStat.AttackInput, out int typed)) return;
        int value = Mathf.Clamp(typed * 10, 10, 9990);

        var ch = Config.Game.GetChampionByName(Selected);
        var patch = Data.GetData(Selected);

        // The typed value goes to whichever base stat is larger, with ties going to Magic, and is
        // stored as an offset from the base. For example, base Attack 120 and Magic 0 with 25
        // typed gives value 250 and patch.Attack 130.
        if (ch.Attack > ch.Magic) patch.Attack = value - ch.Attack;
        else patch.Magic = value - ch.Magic;

        HostStat.Init(ch, patch);
        GuestStat.Init(ch, patch);
        InitSelectedSlot(ch, patch);
    }

    public void LeftAttackSpeed()
    {
        var ch = Config.Game.GetChampionByName(Selected);
        // If there is no plain BaseAttack action, the first action inside a BaseAttack
        // ActionSwitch is used.
        var attack = ch.GetAction("BaseAttack");
        if (attack == null) attack = ch.GetAction<ActionSwitch>("BaseAttack").Actions[0];
        var patch = Data.GetData(Selected);

        // The total of EndFrame, Delay and AttackSpeed can rise to at most 50. With EndFrame 30,
        // Delay 10 and AttackSpeed 9 the sum 49 passes and becomes 50, after which this press does
        // nothing.
        if (attack.EndFrame + attack.Delay + patch.AttackSpeed >= 50) return;

        patch.AttackSpeed += 1;

        HostStat.Init(ch, patch);
        GuestStat.Init(ch, patch);
        InitSelectedSlot(ch, patch);
    }

    public void RightAttackSpeed()
    {
        var ch = Config.Game.GetChampionByName(Selected);
        var attack = ch.GetAction("BaseAttack");
        if (attack == null) attack = ch.GetAction<ActionSwitch>("BaseAttack").Actions[0];
        var patch = Data.GetData(Selected);

        // Lowering stops at a total of 4: a sum of 5 passes and drops to 4, and a sum of 4 is
        // below 5 and returns.
        if (attack.EndFrame + attack.Delay + patch.AttackSpeed < 5) return;

        patch.AttackSpeed -= 1;

        HostStat.Init(ch, patch);
        GuestStat.Init(ch, patch);
        InitSelectedSlot(ch, patch);
    }

    public void ChangeDefence()
    {
        if (!Typed(HostStat.DefenceInput, out int typed)) return;
        // Defence is taken as typed, without the tenfold scale, and kept within 0..999 before it
        // becomes an offset from the base.
        int value = Mathf.Clamp(typed, 0, 999);

        var ch = Config.Game.GetChampionByName(Selected);
        var patch = Data.GetData(Selected);

        patch.Defence = value - ch.Defence;

        HostStat.Init(ch, patch);
        GuestStat.Init(ch, patch);
        InitSelectedSlot(ch, patch);
    }

    public void ChangeHp()
    {
        if (!Typed(HostStat.HpInput, out int typed)) return;
        // Typed HP is scaled by 10 and kept within 100..9990, so typing 5 gives 50, which is
        // raised to 100.
        int value = Mathf.Clamp(typed * 10, 100, 9990);

        var ch = Config.Game.GetChampionByName(Selected);
        var patch = Data.GetData(Selected);

        patch.MaxHp = value - ch.MaxHp;

        HostStat.Init(ch, patch);
        GuestStat.Init(ch, patch);
        InitSelectedSlot(ch, patch);
    }

    public void LeftSkillCool()
    {
        var ch = Config.Game.GetChampionByName(Selected);
        var patch = Data.GetData(Selected);

        var skill = ch.GetAction("Skill");
        // Champions without a Skill action have no cooldown to change.
        if (skill == null) return;

        // The total of Delay and SkillCool is kept at least 1: a sum of 2 drops to 1, and a sum of
        // 1 returns.
        if (skill.Delay + patch.SkillCool < 2) return;

        patch.SkillCool -= 1;

        HostStat.Init(ch, patch);
        GuestStat.Init(ch, patch);
        InitSelectedSlot(ch, patch);
    }

    public void RightSkillCool()
    {
        var ch = Config.Game.GetChampionByName(Selected);
        var patch = Data.GetData(Selected);

        var skill = ch.GetAction("Skill");
        if (skill == null) return;

        // Raising stops once the total reaches 200.
        if (skill.Delay + patch.SkillCool >= 200) return;

        patch.SkillCool += 1;

        HostStat.Init(ch, patch);
        GuestStat.Init(ch, patch);
        InitSelectedSlot(ch, patch);
    }

    void OnRB()
    {
        // RB steps forward through Total, Melee, Ranger, Magic, Priest and Assassin, then wraps
        // back to Total; OnLB walks the same ring backwards.
        switch (NowCategory)
        {
            case ChampionCategory.Total:
                NowCategory = ChampionCategory.Melee; break;
            case ChampionCategory.Melee:
                NowCategory = ChampionCategory.Ranger; break;
            case ChampionCategory.Ranger:
                NowCategory = ChampionCategory.Magic; break;
            case ChampionCategory.Magic:
                NowCategory = ChampionCategory.Priest; break;
            case ChampionCategory.Priest:
                NowCategory = ChampionCategory.Assassin; break;
            case ChampionCategory.Assassin:
                NowCategory = ChampionCategory.Total; break;
        }

        InitSlots(NowCategory);
        // Focus is triggered again after the slot list has been rebuilt.
        GetComponent<UIElement>().TriggerFocus();
    }

    void OnLB()
    {
        switch (NowCategory)
        {
            case ChampionCategory.Total:
                NowCategory = ChampionCategory.Assassin; break;
            case ChampionCategory.Melee:
                NowCategory = ChampionCategory.Total; break;
            case ChampionCategory.Ranger:
                NowCategory = ChampionCategory.Melee; break;
            case ChampionCategory.Magic:
                NowCategory = ChampionCategory.Ranger; break;
            case ChampionCategory.Priest:
                NowCategory = ChampionCategory.Magic; break;
            case ChampionCategory.Assassin:
                NowCategory = ChampionCategory.Priest; break;
        }

        InitSlots(NowCategory);
        GetComponent<UIElement>().TriggerFocus();
    }

    public void RefreshSlots()
    {
        InitSlots(NowCategory);
        // Reselecting re-inits the three stat views against the current Data.
        SelectChamp(Selected);
    }

    public void ChangeCategory(int category)
    {
        // The int from the UI is cast straight to ChampionCategory, so the button's argument must
        // equal the enum's value.
        InitSlots((ChampionCategory)category);
    }

    void InitSlots(ChampionCategory category)
    {
        // NowCategory is stored so LB, RB and RefreshSlots continue from the category shown.
        NowCategory = category;

        // Total lists every champion and other categories filter by Category; champions that
        // Using.Data does not mark as used are left out either way.
        var launched = Config.Game.Champions
            .Where(c => (NowCategory == ChampionCategory.Total || c.Category == NowCategory) && Using.Data.IsUsed(c.Name))
            .ToList();

        View.UpdateData(SlotPrefab, (obj, data) =>
        {
            // Each slot gets its champion and that champion's patch from Data.
            obj.GetComponent<BalanceChampSlot>().Init(this, data, Data.GetData(data.Name));
        }, launched);

        View.FitHeight();

        // TagButtons needs six buttons in the order Total, Melee, Ranger, Magic, Priest, Assassin;
        // the tab for the shown category is disabled and the rest are enabled.
        foreach (var x in TagButtons)
            x.interactable = true;

        switch (NowCategory)
        {
            case ChampionCategory.Total:
                TagButtons[0].interactable = false; break;
            case ChampionCategory.Melee:
                TagButtons[1].interactable = false; break;
            case ChampionCategory.Ranger:
                TagButtons[2].interactable = false; break;
            case ChampionCategory.Magic:
                TagButtons[3].interactable = false; break;
            case ChampionCategory.Priest:
                TagButtons[4].interactable = false; break;
            case ChampionCategory.Assassin:
                TagButtons[5].interactable = false; break;
        }
    }

    protected override void OpenInternal()
    {
        // Guests rebuild Using and Data from the lobby each time the popup opens; the host's Data
        // is kept as it was.
        if(NetworkHandler.Instance.IsLobbyOwner == false)
        {
            Using.Init();
            Init();
        }

        InitSlots(NowCategory);
        // The edit buttons and HostStat appear only for the host of a new game; GuestStat takes
        // their place in every other case.
        Buttons.SetActive(NetworkHandler.Instance.IsLobbyOwner && NetworkHandler.Instance.NowLobby.GetData("IsNewGame") != "False");
        HostStat.gameObject.SetActive(NetworkHandler.Instance.IsLobbyOwner && NetworkHandler.Instance.NowLobby.GetData("IsNewGame") != "False");
        GuestStat.gameObject.SetActive(!NetworkHandler.Instance.IsLobbyOwner || NetworkHandler.Instance.NowLobby.GetData("IsNewGame") == "False");

        // A selection that is no longer in use falls back to the first champion in Data.
        if (!Using.Data.IsUsed(Selected))
        {
            SelectChamp(Data.Champions[0].Name);
            return;
        }

        SelectChamp(Selected);
    }

    public override void Close()
    {
        // Data is written to the lobby as base64 on every close, by host and guest alike.
        NetworkHandler.Instance.NowLobby.SetData("BalanceChamp", BalanceChampData.ToBase64(Data));
        base.Close();
    }
}
