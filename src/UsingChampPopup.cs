/*
 * Drives a popup where the lobby owner picks which champions are enabled for a multiplayer match,
 * while other players see a read-only copy. The selection lives in a UsingChampData instance. The
 * owner publishes it to the lobby as JSON under "UsingChamp", and other clients read it back from
 * there. Each category tab or shoulder-button press rebuilds the slot list from the game config
 * filtered by category, and each toggle refreshes the count summary. The owner can save and load
 * the selection as binary files, and cannot close the popup while fewer than 12 champions are
 * selected.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.Serialization.Formatters.Binary;
using Newtonsoft.Json;
using SFB;
using Ver2;
using UnityEngine;
using UnityEngine.UI;

public class UsingChampPopup : PopupWindow
{
    public Config Config;
    public Syvovan.UI.UILayoutConfig LayoutConfig;
    public List<Button> TagButtons;
    public InputHandler Input;
    public UIList View;
    public I18nLabel State;

    public Text NameLabel;

    public GameObject Warn;
    public Button CloseButton;

    public GameObject Buttons;

    /// <summary>
    /// Category currently shown in the list; its default value is the first tab used when the popup
    /// opens.
    /// </summary>
    private ChampionCategory NowCategory;

    public GameObject SlotPrefab;

    public UsingChampData Data;

    void Start()
    {
        // Each binding fires only while this popup's CanvasGroup is on top of the focus stack, so
        // input meant for a popup stacked above it is ignored here.
        Input.BindButton(ButtonType.B, h => Syvovan.UI.FocusStack.Top == GetComponent<CanvasGroup>(), Close);
        Input.BindButton(ButtonType.ESC, h => Syvovan.UI.FocusStack.Top == GetComponent<CanvasGroup>(), Close);
        Input.BindButton(ButtonType.LB, h => Syvovan.UI.FocusStack.Top == GetComponent<CanvasGroup>(), OnLB);
        Input.BindButton(ButtonType.RB, h => Syvovan.UI.FocusStack.Top == GetComponent<CanvasGroup>(), OnRB);
        UpdateDesc();
        UpdateNameLabel();
    }

    void Update()
    {
        // Keeps the close button in step with the early return in Close: non-owners can always
        // close, and the owner only at 12 or more champions.
        CloseButton.interactable = !NetworkHandler.Instance.IsLobbyOwner || Data.Champions.Count >= 12;
    }

    public void Save()
    {
        var path = StandaloneFileBrowser.SaveFilePanel("Save File", "", "custom", "tfmuc");
        if (path == "")
        {
            return;
        }

        using (var file = File.OpenWrite(path))
        {
            // FileName is set before serializing, so the saved file carries its own name.
            Data.FileName = Path.GetFileNameWithoutExtension(path);
            var formatter = new BinaryFormatter();
            formatter.Serialize(file, Data);
        }

        UpdateNameLabel();
    }

    public void Load()
    {
        var paths = StandaloneFileBrowser.OpenFilePanel("Load File", "", "tfmuc", false);
        if (paths.Length == 0)
        {
            return;
        }
        using (var file = File.OpenRead(paths[0]))
        {
            BinaryFormatter formatter = new BinaryFormatter();
            // The binder is given only UsingChampData and List<int> as the types this
            // deserialization may produce.
            formatter.Binder = new AllowedTypesBinder(typeof(UsingChampData), typeof(List<int>));
            Data = (UsingChampData)formatter.Deserialize(file);
            // The stored name is replaced by the name of the file actually opened, so a renamed
            // file shows its new name.
            Data.FileName = Path.GetFileNameWithoutExtension(paths[0]);
        }
        UpdateNameLabel();
        UpdateDesc();
    }

    public void Init()
    {
        if (NetworkHandler.Instance.IsLobbyOwner)
        {
            // A continued game starts from the league's stored selection, and a new game starts
            // from freshly initialized data.
            if (NetworkHandler.Instance.NowLobby.GetData("IsNewGame") == "False")
            {
                Data = Store.Global.Get<MultiplayData>(0).League.UseData;
            }
            else
            {
                Data = new UsingChampData();
                Data.Init();
            }

            // When the lobby's run count is not "1", the selection already published in the lobby
            // replaces whatever was picked above.
            if (NetworkHandler.Instance.NowLobby.GetData("RunCount") != "1")
            {
                var json = NetworkHandler.Instance.NowLobby.GetData("UsingChamp");
                Data = JsonConvert.DeserializeObject<UsingChampData>(json);
            }
            // Publishes the owner's resulting selection so that other clients reading "UsingChamp"
            // get the same data.
            NetworkHandler.Instance.NowLobby.SetData("UsingChamp", JsonConvert.SerializeObject(Data));
            
        }
        else if (NetworkHandler.Instance.NowLobby.GetData("ChampionUseType") == "Custom")
        {
            // An empty lobby value for a custom game falls back to freshly initialized data rather
            // than deserializing an empty string.
            var json = NetworkHandler.Instance.NowLobby.GetData("UsingChamp");
            if (json == "")
            {
                Data = new UsingChampData();
                Data.Init();
            }
            else
            {
                Data = JsonConvert.DeserializeObject<UsingChampData>(json);
            }
        }
        else
        {
            Data = new UsingChampData();
            Data.Init();
        }
        UpdateDesc();
    }

    private void UpdateNameLabel()
    {
        // A null FileName means the selection was never saved or loaded, so a generic label is
        // shown.
        if (Data.FileName == null)
        {
            NameLabel.text = "[Custom Setting]";
            return;
        }
        NameLabel.text = Data.FileName;
    }

    public void ToggleUse(int id)
    {
        // Toggling is allowed only for the lobby owner on a new game, matching the visibility of
        // the owner buttons in OpenInternal.
        if (!NetworkHandler.Instance.IsLobbyOwner || NetworkHandler.Instance.NowLobby.GetData("IsNewGame") == "False")
        {
            return;
        }
        Data.Toggle(id);
        UpdateDesc();
    }

    private void UpdateDesc()
    {
        // The "now" count turns red below 12, for example 11 selected renders as a red 11; c1 to
        // c5 are per-category counts from Data.
        State.SetBuildParam(new Dictionary<string, string>()
        {
            {"now", $"<color=#{ColorUtility.ToHtmlStringRGB(LayoutConfig.GetColor(Data.Champions.Count < 12 ? "WarnRed" : "White"))}>{Data.Champions.Count}</color>" },
            {"count", $"{Config.Game.Champions.Count}" },
            {"c1", $"{Data.GetCount(ChampionCategory.Melee)}"},
            {"c2", $"{Data.GetCount(ChampionCategory.Ranger)}"},
            {"c3", $"{Data.GetCount(ChampionCategory.Magic)}"},
            {"c4", $"{Data.GetCount(ChampionCategory.Priest)}"},
            {"c5", $"{Data.GetCount(ChampionCategory.Assassin)}"},
        });
        Warn.SetActive(Data.Champions.Count < 12);
    }

    private void OnRB()
    {
        // RB steps forward through Total, Melee, Ranger, Magic, Priest, Assassin and wraps, so
        // Assassin goes back to Total; OnLB walks the same ring backwards.
        switch (NowCategory)
        {
            case ChampionCategory.Total: NowCategory = ChampionCategory.Melee; break;
            case ChampionCategory.Melee: NowCategory = ChampionCategory.Ranger; break;
            case ChampionCategory.Ranger: NowCategory = ChampionCategory.Magic; break;
            case ChampionCategory.Magic: NowCategory = ChampionCategory.Priest; break;
            case ChampionCategory.Priest: NowCategory = ChampionCategory.Assassin; break;
            case ChampionCategory.Assassin: NowCategory = ChampionCategory.Total; break;
        }
        InitSlots(NowCategory);
        // Focus is triggered again because the list was rebuilt with new slot objects.
        GetComponent<Syvovan.UI.UIElement>().TriggerFocus();
    }

    private void OnLB()
    {
        switch (NowCategory)
        {
            case ChampionCategory.Total: NowCategory = ChampionCategory.Assassin; break;
            case ChampionCategory.Melee: NowCategory = ChampionCategory.Total; break;
            case ChampionCategory.Ranger: NowCategory = ChampionCategory.Melee; break;
            case ChampionCategory.Magic: NowCategory = ChampionCategory.Ranger; break;
            case ChampionCategory.Priest: NowCategory = ChampionCategory.Magic; break;
            case ChampionCategory.Assassin: NowCategory = ChampionCategory.Priest; break;
        }
        InitSlots(NowCategory);
        GetComponent<Syvovan.UI.UIElement>().TriggerFocus();
    }

    public void ChangeCategory(int category)
    {
        InitSlots((ChampionCategory) category);
    }

    private void InitSlots(ChampionCategory category)
    {
        NowCategory = category;
        // Total shows every configured champion; any other category shows only champions whose
        // Category matches it.
        var slots = Config.Game.Champions.Where(c => NowCategory == ChampionCategory.Total || c.Category == NowCategory).ToList();

        View.Init(SlotPrefab, (obj, data) => obj.GetComponent<UsingChampSlot>().Init(this, data), slots);
        View.FitHeight();

        foreach (var tagButton in TagButtons)
        {
            tagButton.interactable = true;
        }

        // TagButtons is indexed in the same order as the category ring, so it needs at least six
        // entries; the active tab's button is disabled to mark it.
        switch (NowCategory)
        {
            case ChampionCategory.Total: TagButtons[0].interactable = false; break;
            case ChampionCategory.Melee: TagButtons[1].interactable = false;break;
            case ChampionCategory.Ranger: TagButtons[2].interactable = false;break;
            case ChampionCategory.Magic: TagButtons[3].interactable = false;break;
            case ChampionCategory.Priest: TagButtons[4].interactable = false;break;
            case ChampionCategory.Assassin: TagButtons[5].interactable = false;break;
        }
    }

    protected override void OpenInternal()
    {
        // Non-owners reload from the lobby each time the popup opens, picking up the owner's
        // latest published selection.
        if (!NetworkHandler.Instance.IsLobbyOwner)
        {
            Init();
        }
        
        // Load, save and similar controls appear only to the owner on a new game.
        Buttons.SetActive(NetworkHandler.Instance.IsLobbyOwner && NetworkHandler.Instance.NowLobby.GetData("IsNewGame") != "False");
        InitSlots(NowCategory);
    }

    public override void Close()
    {
        if (NetworkHandler.Instance.IsLobbyOwner)
        {
            // The owner's close is refused while fewer than 12 champions are selected; otherwise
            // the final selection is published before the window closes.
            if (Data.Champions.Count < 12)
            {
                return;
            }
            NetworkHandler.Instance.NowLobby.SetData("UsingChamp", JsonConvert.SerializeObject(Data));
        }

        base.Close();
    }
}
