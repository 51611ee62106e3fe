using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.Serialization.Formatters.Binary;
using Banpick;
using Banpick.ML;
using UnityEngine;

/// <summary>
/// The save: entries keyed by the type they are stored under (the generic argument of Add), an
/// entry's ID being its place in that type's list. A save file is a BinaryFormatter stream of a
/// StorePreview followed by the StoreData.
/// </summary>
public class Store
{
    public static Store Global { get; set; }

    /// <summary>
    /// The auto slot that every single-player autosave also writes (an online league's save is its *.mtfm only).
    /// </summary>
    public const string AutoSlot = "recent.tfm";

    public Config Config { get; private set; }
    public StoreData Data { get; set; }
    public string File { get; private set; }
    public bool UseNewAI => Data.UseNewAI;
    public string AppVersion => Application.version;

    // Classic ban/pick AI per team; rebuilt after a patch and not saved.
    readonly Dictionary<int, MultiNetwork> networks = new Dictionary<int, MultiNetwork>();
    DateTime playStart = DateTime.UtcNow;

    public Store(Config config, string file, bool load = false)
    {
        Config = config;
        File = file;
        if (load)
        {
            Data = Read(file);
            InitEntry();
        }
        else
        {
            Data = new StoreData { AppVersion = AppVersion };
        }
    }

    public Store(Config config) : this(config, null)
    {
    }

    public Store(StoreData data)
    {
        Data = data;
    }

    static string Key<T>() => typeof(T).FullName;

    List<Savable> List<T>(bool create = false)
    {
        if (Data.Entries.TryGetValue(Key<T>(), out var list))
            return list;
        list = new List<Savable>();
        if (create)
            Data.Entries.Add(Key<T>(), list);
        return list;
    }

    /// <summary>
    /// Calls Init on every entry, as after a load or after the host's data arrived.
    /// </summary>
    public void InitEntry()
    {
        foreach (var entry in Data.Entries.Values.SelectMany(l => l).Where(e => e != null).Distinct().ToList())
        {
            entry.Init(Config);
        }
    }

    public T Get<T>(int id = 0) where T : Savable
    {
        var list = List<T>();
        return id >= 0 && id < list.Count ? (T)list[id] : null;
    }

    public List<T> GetAll<T>() where T : Savable => List<T>().Where(e => e != null).Cast<T>().ToList();

    public List<T> Query<T>(Func<T, bool> predicate) where T : Savable => GetAll<T>().Where(predicate).ToList();

    public T QuerySingle<T>(Func<T, bool> predicate) where T : Savable => GetAll<T>().FirstOrDefault(predicate);

    /// <summary>
    /// The size of the ID range, freed slots included.
    /// </summary>
    public int Count<T>() where T : Savable => List<T>().Count;

    public int Count<T>(Func<T, bool> predicate) where T : Savable => GetAll<T>().Count(predicate);

    public void Add<T>(T item) where T : Savable
    {
        var list = List<T>(true);
        item.ID = list.Count;
        list.Add(item);
        item.Init(Config);
    }

    public void Add<T>(List<T> items) where T : Savable
    {
        foreach (var item in items)
            Add(item);
    }

    /// <summary>
    /// Takes the first slot freed by Delete, or appends.
    /// </summary>
    public void AddFirst<T>(T item) where T : Savable
    {
        var list = List<T>(true);
        var index = list.IndexOf(null);
        if (index == -1)
        {
            Add(item);
            return;
        }
        item.ID = index;
        list[index] = item;
        item.Init(Config);
    }

    public void Delete<T>(T item) where T : Savable
    {
        var list = List<T>();
        var index = list.IndexOf(item);
        if (index != -1)
            list[index] = null;
    }

    /// <summary>
    /// Puts an entry at a given ID, as a client receives it from the server.
    /// </summary>
    public void Set<T>(int id, T item) where T : Savable
    {
        var list = List<T>(true);
        while (list.Count <= id)
            list.Add(null);
        item.ID = id;
        list[id] = item;
        item.Init(Config);
    }

    public void Clear<T>() where T : Savable => List<T>().Clear();

    public void Reset()
    {
        Data.Entries.Clear();
        networks.Clear();
        Data.PlayTimeSecond = 0;
        playStart = DateTime.UtcNow;
    }

    public void SaveFile()
    {
        if (string.IsNullOrEmpty(File))
            return;
        SaveFile(File);
        if (File != AutoSlot && !File.EndsWith(".mtfm"))
            SaveFile(AutoSlot);
    }

    public void SaveFile(string path)
    {
        var now = DateTime.UtcNow;
        Data.PlayTimeSecond += (int)(now - playStart).TotalSeconds;
        playStart = now;
        Data.AppVersion = AppVersion;

        byte[] bytes;
        using (var stream = new MemoryStream())
        {
            var formatter = new BinaryFormatter();
            formatter.Serialize(stream, StorePreview.Create(this, Data.PlayTimeSecond));
            formatter.Serialize(stream, Data);
            bytes = stream.ToArray();
        }
        FileHandler.WriteAllBytes(path, bytes);
        SteamworksHandler.WriteFile(path, bytes);
    }

    public static StoreData Read(string path)
    {
        using (var stream = FileHandler.OpenRead(path))
        {
            var formatter = new BinaryFormatter();
            formatter.Deserialize(stream);
            return (StoreData)formatter.Deserialize(stream);
        }
    }

    public static StorePreview ReadPreview(string path)
    {
        using (var stream = FileHandler.OpenRead(path))
        {
            return (StorePreview)new BinaryFormatter().Deserialize(stream);
        }
    }

    /// <summary>
    /// Copies a save kept in the Steam cloud to this machine when it is not here yet.
    /// </summary>
    public static void SyncFile(string name)
    {
        if (FileHandler.Exists(name))
            return;
        var bytes = SteamworksHandler.ReadFile(name);
        if (bytes != null)
            FileHandler.WriteAllBytes(name, bytes);
    }

    /// <summary>
    /// The ban/pick model the AI uses against this team: a fresh prediction model for the new AI
    /// (its caches hold one roster), else the team's classic network.
    /// </summary>
    public INewNetwork GetNetwork(int teamId = 0)
    {
        if (UseNewAI)
            return new PredictionModel();
        if (!networks.TryGetValue(teamId, out var network))
        {
            network = new MultiNetwork();
            networks.Add(teamId, network);
        }
        return network;
    }

    /// <summary>
    /// Trains the classic network of a team on a finished set; side is that team's side.
    /// </summary>
    public void AdjustNetwork(int teamId, Game game, TeamType side)
    {
        if (UseNewAI)
            return;
        var network = (MultiNetwork)GetNetwork(teamId);
        var my = game.FindChampions(c => c.Team == side).Select(c => new PickInfo(c.Athlete, c.InfoIndex)).ToList();
        var enemy = game.FindChampions(c => c.Team != side).Select(c => new PickInfo(c.Athlete, c.InfoIndex)).ToList();
        var myTeam = side == TeamType.Blue ? game.BlueTeam : game.RedTeam;
        var enemyTeam = side == TeamType.Blue ? game.RedTeam : game.BlueTeam;
        var myScore = side == TeamType.Blue ? game.BlueScore : game.RedScore;
        var enemyScore = side == TeamType.Blue ? game.RedScore : game.BlueScore;
        network.Fit(my, enemy, myScore, enemyScore, myTeam.Strategy, enemyTeam.Strategy);
    }

    /// <summary>
    /// After a patch the classic networks start over.
    /// </summary>
    public void SoftResetNetwork()
    {
        networks.Clear();
    }
}
