/*
 * Shows a popup of team slots grouped by league tier and lets the user load, save or clear the
 * shared AI team data in CommonStore. Opening mutes audio and builds the slots once, and Update
 * then refreshes every slot and the name label each frame. Close restores volume from the stored
 * preference.
 */
using System.Collections.Generic;
using System.Runtime.Serialization.Formatters.Binary;
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using SFB;

public class TeamListPopup : Ver2.PopupWindow
{
    public Config Config;
    public AudioListener Audio;

    public Transform Amateur;
    public Transform SemiPro;
    public Transform Pro2;
    public Transform Pro1;
    public Transform Worlds;

    public GameObject BigPrefab;
    public GameObject SmallPrefab;
    public Text Name;

    /// <summary>
    /// A non-empty list marks the slots as built, so later InitData calls do not add duplicates.
    /// </summary>
    private List<TeamListSlot> Prefabs = new List<TeamListSlot>();

    public ChangeTeamInfoPopup Popup;

    protected override void OpenInternal()
    {
        // Volume stays at zero until Close restores it.
        AudioListener.volume = 0f;
        InitData();
    }

    void AddPrefab(GameObject prefab, Transform parent, int symbol)
    {
        var obj = Instantiate(prefab);
        // Passing false keeps the local layout values instead of world position, so the slot fits
        // its tier container.
        obj.transform.SetParent(parent, false);

        var slot = obj.GetComponent<TeamListSlot>();
        slot.Init(Popup, symbol);

        Prefabs.Add(slot);
    }

    public void InitData()
    {
        //초기화
        if (Prefabs.Count == 0)
        {
            foreach (var team in Config.Amateur.Teams)
            {
                AddPrefab(BigPrefab, Amateur, team.Symbol);
            }
            foreach (var team in Config.SemiPro.Teams)
            {
                AddPrefab(BigPrefab, SemiPro, team.Symbol);
            }
            foreach (var team in Config.Pro2.Teams)
            {
                AddPrefab(BigPrefab, Pro2, team.Symbol);
            }
            foreach (var team in Config.Pro.Teams)
            {
                AddPrefab(BigPrefab, Pro1, team.Symbol);
            }
            foreach (var team in Config.Worlds.Teams)
            {
                AddPrefab(SmallPrefab, Worlds, team.Symbol);
            }
        }

        //Update
        foreach (var prefab in Prefabs)
        {
            // Runs on every call, including each frame from Update, so the slots follow data
            // changes.
            prefab.UpdateData();
        }

        // Shows "[Default]" when no team data is loaded or its Name is null.
        Name.text = CommonStore.Data.AITeamData?.Name ?? "[Default]";
    }

    public void Load()
    {
        // Open file with filter
        var paths = StandaloneFileBrowser.OpenFilePanel("Load File", "", "tfmtd", false);

        // An empty result means the dialog was cancelled.
        if (paths.Length == 0)
        {
            return;
        }

        using (var fileStream = File.OpenRead(paths[0]))
        {
            BinaryFormatter formatter2 = new BinaryFormatter();
            // Only the types a team data file holds: the list, its entries and logos, and the dictionary with its pairs and comparer.
            formatter2.Binder = new AllowedTypesBinder(typeof(AITeamListData), typeof(AITeamListData.Entry), typeof(CustomLogoData),
                typeof(Dictionary<int, AITeamListData.Entry>), typeof(KeyValuePair<int, AITeamListData.Entry>), EqualityComparer<int>.Default.GetType());
            CommonStore.Data.AITeamData =  (AITeamListData)formatter2.Deserialize(fileStream);
            // The loaded name is replaced by the file's base name, so "teams.tfmtd" gives "teams".
            CommonStore.Data.AITeamData.Name = Path.GetFileNameWithoutExtension(paths[0]);
        }
    }

    public void Save()
    {
        // Creating an empty list first means Save always has an object to write.
        if (CommonStore.Data.AITeamData == null)
        {
            CommonStore.Data.AITeamData = new AITeamListData();
        }

        // Save file with filter
        var path = StandaloneFileBrowser.SaveFilePanel("Save File", "", "custom", "tfmtd");

        // An empty path means the dialog was cancelled.
        if (path == "")
        {
            return;
        }

        using (var fileStream = File.OpenWrite(path))
        {
            CommonStore.Data.AITeamData.Name = Path.GetFileNameWithoutExtension(path);
            BinaryFormatter formatter = new BinaryFormatter();
            formatter.Serialize(fileStream, CommonStore.Data.AITeamData);
        }
    }

    public void Init()
    {
        CommonStore.Data.AITeamData = null;
    }

    public override void Close()
    {
        // The preference is stored as 0 to 100, so the default of 50 gives a volume of 0.5.
        AudioListener.volume = FileHandler.GetPrefsFloat("MasterVolume", 50f) * 0.01f;
        base.Close();
    }

    private void Update()
    {
        InitData();
    }
}
