/*
 * Unity test harness that sets up two teams of athletes, either freshly generated or read back
 * from the save store, and uses them to run simulated matches. The matches measure how well
 * win-prediction models forecast results and how champion pick, ban and win rates spread out
 * across patches. Start must run first: it sets Store.Global, fills the Blue and Red lists and
 * creates both MultiNetwork models that the coroutines rely on. Public methods start coroutines
 * that draft or randomly assign champions, run each Game, then append to the shared Data, Fit,
 * OnWin, OnLose and counter state that DrawFit shows on screen. Other routines write binary or
 * JSON result files under Application.dataPath.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Banpick;
using Banpick.ML;
using Newtonsoft.Json;
using SFB;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Debug = UnityEngine.Debug;
using IModel = Banpick.IModel;
using Network = Banpick.Network;
using PickInfo = Banpick.PickInfo;

public class BanPickTestHandler : MonoBehaviour
{
    public int PlayerCount = 3;
    public int MatchCount = 50;
    public Config Config;
    public TextAsset Model2;
    public TextAsset Model3;
    public TextAsset Model4;
    public bool Reset;
    public bool WithProperty;
    public int Rule = 0;
    public BanPickMatchPanel Panel;
    /// <summary>
    /// Number of 100-match rounds CheckPatchRoutine plays, with a patch update after each round.
    /// </summary>
    public int PatchRound;
    public int Patch;
    /// <summary>
    /// Matches whose index is below this value are drafted by RandomBanPick on both sides and left
    /// out of the win counters.
    /// </summary>
    public int RandomCount;

    public bool BlueOriginal;
    public bool RedOriginal;
    
    public int BlueMonteK = 0;
    public int RedMonteK = 0;

    public int Depth = 0;

    public int BlueStatMin;
    public int BlueStatMax;
    public int RedStatMin;
    public int RedStatMax;

    public int ExpMin;
    public int ExpMax;

    public bool ResetStat;

    public bool RandomStrategy;

    /// <summary>
    /// Tallies of actual winners (BlueWin, RedWin) and predicted winners (BluePickWin, RedPickWin);
    /// ties count as red wins.
    /// </summary>
    private int BlueWin;
    private int RedWin;
    private int BluePickWin;
    private int RedPickWin;

    /// <summary>
    /// One entry per evaluated match, true when the predicted side actually won; a tie is never
    /// counted as a hit.
    /// </summary>
    private List<bool> Fit = new List<bool>();
    private readonly List<Athlete> Blue = new List<Athlete>();
    private readonly List<Athlete> Red = new List<Athlete>();
    private readonly List<GameResultData> Data = new List<GameResultData>();

    private void Start()
    {
        // Model bytes are handed over here at start-up, before any match routine can construct a
        // PredictionModel.
        PredictionModel.SetRawData(Model2.bytes, Model3.bytes, Model4.bytes);

        if (Reset)
        {
            // 게임 데이터 저장
            Store.Global = new Store(Config, "banpick.tfm", false);
            GameData.CreateNewGame(new TeamInfo(), "", 0, Config, Config.Hair);
        }
        else
        {
            // 게임 데이터 로드
            Store.Global = new Store(Config, "banpick.tfm", true);
        }

        // Two new teams are added on every start, including loads, and red athletes are added to
        // redTeam only after they are stored.
        TeamInfo blueTeam = new TeamInfo();
        TeamInfo redTeam = new TeamInfo();
        Store.Global.Add(blueTeam);
        Store.Global.Add(redTeam);
        
        for (int i = 0; i < PlayerCount; ++i)
        {
            if (Reset)
            {
                AthleteStat stat = CreateStat(TeamType.Blue);
                Athlete athlete = new Athlete(false, stat);
                blueTeam.AddAthlete(athlete);
                if (WithProperty)
                {
                    athlete.Properties = Property.CreateProperties();
                }

                athlete.Order = i;
                Store.Global.Add(athlete);
                Blue.Add(athlete);
            }
            else
            {
                // The saved run stored its blue athletes after the new game's, then its red
                // ones, so they are the last 2 * PlayerCount athletes.
                Blue.Add(Store.Global.Get<Athlete>(Store.Global.Count<Athlete>() - 2 * PlayerCount + i));
            }
        }

        for (int i = 0; i < PlayerCount; ++i)
        {
            if (Reset)
            {
                AthleteStat stat = CreateStat(TeamType.Red);
                Athlete athlete = new Athlete(false, stat);
                if (WithProperty)
                {
                    athlete.Properties = Property.CreateProperties();
                }

                athlete.Order = i;
                Store.Global.Add(athlete);
                Red.Add(athlete);
                redTeam.AddAthlete(athlete);
            }
            else
            {
                // Red athletes follow the blue ones: with PlayerCount 3, the last three.
                Red.Add(Store.Global.Get<Athlete>(Store.Global.Count<Athlete>() - PlayerCount + i));
            }
        }
        // Saved once the athletes are in the store, so that a run without Reset reads them back.
        if (Reset)
        {
            Store.Global.SaveFile();
        }

        // Both MultiNetworks start untrained and are fitted on every played match in
        // PlayRandomMatchRoutine, whichever side drafts with them.
        blueOriginal = new MultiNetwork();
        redOriginal = new MultiNetwork();
    }

    /// <summary>
    /// Builds a random stat line from the side's min/max fields; the int overload of Random.Range
    /// excludes the max, so BlueStatMin 40 and BlueStatMax 60 give values 40 to 59. It reads the
    /// patch from the store's TodayData, so Store.Global must already exist.
    /// </summary>
    private AthleteStat CreateStat(TeamType team)
    {
        var champs = Store.Global.Config.Game.GetChampionsByPatch(Store.Global.Get<TodayData>().Patch);
        new UnityRandom().Shuffle(champs);

        // ExpMax 0 means no champion experience; otherwise the first four champions of the
        // shuffled patch list each get a value drawn from ExpMin up to ExpMax - 1.
        List<ChampionExp> exp = ExpMax == 0 ? new List<ChampionExp>() : champs.Take(4).Select(c => new ChampionExp() { Name = c.Name, Value = ExpValue.ByChampValue(UnityEngine.Random.Range(ExpMin, ExpMax)) }).ToList();

        if (team == TeamType.Blue)
        {
            return new AthleteStat()
            {
                Attack = ExpValue.ByStatValue(UnityEngine.Random.Range(BlueStatMin, BlueStatMax)), Defence = ExpValue.ByStatValue(UnityEngine.Random.Range(BlueStatMin, BlueStatMax)), Exp = exp
            };
        }
        
        return new AthleteStat()
        {
            Attack = ExpValue.ByStatValue(UnityEngine.Random.Range(RedStatMin, RedStatMax)), Defence = ExpValue.ByStatValue(UnityEngine.Random.Range(RedStatMin, RedStatMax)), Exp = exp
        };
    }

    public void PlayRandomMatch()
    {
        StartCoroutine(PlayMultiMatch(MatchCount));
    }

    public void CheckNetwork()
    {
        StartCoroutine(MultiNetworkRoutine(20));
    }
    
    /// <summary>
    /// Each pass replays the saved data into a new MultiNetwork, but Fit and the View keep
    /// accumulating across all passes.
    /// </summary>
    private IEnumerator MultiNetworkRoutine(int count)
    {
        for (int i = 0; i < count; ++i)
        {
            yield return CheckNetworkRoutine();
        }    
    }

    /// <summary>
    /// Reads the games that CollectDataMatchRoutine serialized for the current PlayerCount,
    /// shuffles them and replays at most 1000 of them. It yields once per game so the UI can redraw
    /// the fit statistics between games.
    /// </summary>
    public IEnumerator CheckNetworkRoutine()
    {
        var file = File.OpenRead(Path.Combine(Application.dataPath, string.Format("BanpickTest/data{0}.txt", PlayerCount)));
        var data = (List<GameResultData>)new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter().Deserialize(file);
        file.Close();
        
        Network network = new Network();
        network.Init();
        
        new UnityRandom().Shuffle(data);

        MultiNetwork tree = new MultiNetwork();
        
        foreach (var d in data.Take(1000))
        {
            PlayMatch(tree, d);
            DrawFit();

            yield return null;
        }
    }

    public void CheckPatch()
    {
        StartCoroutine(CheckPatchRoutine());
    }

    /// <summary>
    /// Summarizes either all recorded games or only the last 100. Despite their names, blueWin
    /// holds each champion's wins and redWin its losses, whichever side it played on. Every
    /// champion in the recorded games must be in the current Patch list, or the dictionary lookup
    /// throws.
    /// </summary>
    private Distribute CalcDistribute(bool isTotal)
    {
        Distribute dist = new Distribute();
        Dictionary<string, int> blueWin = new Dictionary<string, int>();
        Dictionary<string, int> redWin = new Dictionary<string, int>();
        Dictionary<string, int> ban = new Dictionary<string, int>();

        List<string> champs = Config.Game.GetChampionsByPatch(Patch).Select(c => c.Name).ToList();

        foreach (string champ in champs)
        {
            blueWin.Add(champ, 0);
            redWin.Add(champ, 0);
            ban.Add(champ, 0);
        }

        // Skip with a negative count skips nothing, so with fewer than 100 games the "recent"
        // window is the whole list.
        List<GameResultData> data = isTotal ? Data : Data.Skip(Data.Count - 100).ToList();
        foreach (GameResultData d in data)
        {
            if (d.BlueScore > d.RedScore)
            {
                foreach(string c in d.BlueChamp) blueWin[c]++;
                foreach(string c in d.RedChamp) redWin[c]++;
            }
            else
            {
                foreach(string c in d.RedChamp) blueWin[c]++;
                foreach(string c in d.BlueChamp) redWin[c]++;
            }

            foreach (string c in d.BlueBan) ban[c]++;
            foreach (string c in d.RedBan) ban[c]++;
        }

        int totalPick = 0;
        int totalBan = 0;

        foreach (string champ in champs)
        {
            totalPick += blueWin[champ] + redWin[champ];
            totalBan += ban[champ];
        }

        // Win rates are measured against a fixed 0.5, while pick and ban rates are measured
        // against their mean across champions.
        float avgWinRate = 0.5f;
        // With 3 players per side, each game adds 6 picks, so over 20 champions avgPickRate is 6 /
        // 20 = 0.3 whatever the number of games.
        float avgPickRate = totalPick / (float)champs.Count / data.Count;
        float avgBanRate = totalBan / (float)champs.Count / data.Count;

        foreach (string champ in champs)
        {
            // The Max with 1 keeps a never-picked champion at a win rate of 0 instead of dividing
            // by zero. A champion with 6 wins in 10 picks gets 0.6, which adds (0.5 - 0.6)^2 =
            // 0.01 to WinRateVar.
            float winRate = (float)blueWin[champ] / Mathf.Max(1, (blueWin[champ] + redWin[champ]));
            float pickRate = (blueWin[champ] + redWin[champ]) / (float)data.Count;
            float banRate = ban[champ] / (float)data.Count;

            // The variances are sums of squared deviations and are not divided by the champion
            // count.
            dist.WinRateVar += (avgWinRate - winRate) * (avgWinRate - winRate);
            dist.PickVar += (pickRate - avgPickRate) * (pickRate - avgPickRate);
            dist.BanVar += (banRate - avgBanRate) * (banRate - avgBanRate);

            dist.MinWinRate = Mathf.Min(dist.MinWinRate, winRate);
            dist.MaxWinRate = Mathf.Max(dist.MaxWinRate, winRate);
            dist.MinPickRate = Mathf.Min(dist.MinPickRate, pickRate);
            dist.MaxPickRate = Mathf.Max(dist.MaxPickRate, pickRate);
            dist.MinBanRate = Mathf.Min(dist.MinBanRate, banRate);
            dist.MaxBanRate = Mathf.Max(dist.MaxBanRate, banRate);
        }

        return dist;
    }

    /// <summary>
    /// Each round adds exactly 100 games, so the recent distribution covers that round alone, while
    /// the total one covers every game recorded so far. Both JSON files hold one entry per round.
    /// </summary>
    private IEnumerator CheckPatchRoutine()
    {
        List<Distribute> dist = new List<Distribute>();
        List<Distribute> total = new List<Distribute>();
        
        for (int i = 0; i < PatchRound; ++i)
        {
            yield return PlayMultiMatch(100);
            
            // The patch is advanced only after the round's matches, using the results they fed
            // into ChampionPatch, and TodayData is then set back to the Patch field.
            Store.Global.Get<TodayData>().PatchGame(true);
            Store.Global.Get<TodayData>().Patch = Patch;
            
            dist.Add(CalcDistribute(false));
            total.Add(CalcDistribute(true));
        }
        
        File.WriteAllText(Path.Combine(Application.dataPath, "BanpickTest/dist.json"), JsonConvert.SerializeObject(dist));
        File.WriteAllText(Path.Combine(Application.dataPath, "BanpickTest/total.json"), JsonConvert.SerializeObject(total));
    }

    /// <summary>
    /// Replays one stored game and predicts before fitting, so each prediction is made on a game
    /// the model has not yet trained on. Athletes and champions are paired by list position.
    /// </summary>
    private void PlayMatch(IModel tree, GameResultData d)
    {
        List<PickInfo> blue = new List<PickInfo>();
        List<PickInfo> red = new List<PickInfo>();
        for (int i = 0; i < d.BlueAthlete.Count; ++i)
        {
            blue.Add(new PickInfo(d.BlueAthlete[i], Config.Game.GetChampionIndex(d.BlueChamp[i])));
        }

        for (int i = 0; i < d.RedAthlete.Count; ++i)
        {
            red.Add(new PickInfo(d.RedAthlete[i], Config.Game.GetChampionIndex(d.RedChamp[i])));
        }

        float pred = tree.Predict(blue, red, d.BlueStrategy, d.RedStrategy);
        // The even point is half the model's Mid: 0.5 for a win probability, 0 for a MultiNetwork margin.
        bool isBlueUp = pred > ((INewNetwork)tree).Mid / 2;

        View.ApplyMatch(blue, red, d.BlueScore, d.RedScore);
        tree.Fit(blue, red, d.BlueScore, d.RedScore, d.BlueStrategy, d.RedStrategy);

        bool isSuccess = isBlueUp && d.BlueScore > d.RedScore || !isBlueUp && d.BlueScore < d.RedScore;
        Fit.Add(isSuccess);
        // OnWin and OnLose sort the raw predictions by the actual result, so their averages show
        // how far apart the model places wins and losses.
        if (d.BlueScore > d.RedScore)
        {
            OnWin.Add(pred);
        }
        else
        {
            OnLose.Add(pred);
        }

        if (d.BlueScore > d.RedScore)
        {
            BlueWin++;
        }
        else
        {
            RedWin++;
        }

        if (isBlueUp)
        {
            BluePickWin++;
        }
        else
        {
            RedPickWin++;
        }
    }
    
    public void CollectData()
    {
        StartCoroutine(CollectDataRoutine());
    }

    /// <summary>
    /// Data is shared, so the exported JSON also includes games recorded earlier by other routines
    /// in the same session.
    /// </summary>
    public IEnumerator CollectDataRoutine()
    {
        for (int i = 0; i < MatchCount; ++i)
        {
            yield return CollectDataMatchRoutine();
        }

        List<JsonGameData> data = new List<JsonGameData>();
        foreach (var d in Data)
        {
            JsonGameData gd = new JsonGameData();
            // Red entries use the same index i as blue, so both sides must have the same number of
            // champions.
            for (int i = 0; i < d.BlueChamp.Count; ++i)
            {
                int blueIndex = Config.Game.GetChampionIndex(d.BlueChamp[i]);
                int redIndex = Config.Game.GetChampionIndex(d.RedChamp[i]);
                
                // Attack and Defence each add the athlete's experience with that champion, giving
                // the model one combined value per stat.
                JsonChampData blue = new JsonChampData() { Index = blueIndex, Attack = d.BlueAthlete[i].Attack + d.BlueAthlete[i].GetExp(blueIndex), Defence = d.BlueAthlete[i].Defence + d.BlueAthlete[i].GetExp(blueIndex) };
                JsonChampData red = new JsonChampData() { Index = redIndex, Attack = d.RedAthlete[i].Attack + d.RedAthlete[i].GetExp(redIndex), Defence = d.RedAthlete[i].Defence + d.RedAthlete[i].GetExp(redIndex)};
                gd.Blue.Add(blue);
                gd.Red.Add(red);
            }

            gd.BlueScore = d.BlueScore;
            gd.RedScore = d.RedScore;
            data.Add(gd);
        }
        
        File.WriteAllText(Path.Combine(Application.dataPath, "BanpickTest/sample.json"), JsonConvert.SerializeObject(data));
        
        Debug.Log("Done");
    }

    private Strategy CreateRandomStrategy()
    {
        // Random.Range(0, 3) yields 0, 1 or 2, cast to each enum type.
        return new Strategy()
        {
            Timing = (StrategyUltTiming)UnityEngine.Random.Range(0, 3),
            Combo = (StrategyUltCombo)UnityEngine.Random.Range(0, 3),
            Distance = (StrategyAllyDistance)UnityEngine.Random.Range(0, 3)
        };
    }
    
    /// <summary>
    /// Plays one game without a draft: the shuffled patch list gives the first PlayerCount
    /// champions to blue and the next PlayerCount to red, so no champion appears on both sides. The
    /// patch must therefore offer at least 2 * PlayerCount champions.
    /// </summary>
    private IEnumerator CollectDataMatchRoutine()
    {
        int seed = UnityEngine.Random.Range(0, 1000000000);

        // No TeamInfo is passed here, unlike in PlayRandomMatchRoutine.
        Game game = new Game(PlayerCount, 1, 1, Config.Game, null, null, new RandomWrapper(seed), false, new GameRule());

        var champs = Config.Game.GetChampionsByPatch(Patch);
        new UnityRandom().Shuffle(champs);

        List<ChampionInfo> blueChamps = champs.Take(PlayerCount).ToList();
        List<ChampionInfo> redChamps = champs.Skip(PlayerCount).Take(PlayerCount).ToList();
        
        for (int i = 0; i < PlayerCount; ++i)
        {
            if (ResetStat)
            {
                Blue[i].ResetStat(CreateStat(TeamType.Blue));
            }

            game.AddChampion(blueChamps[i].Name, TeamType.Blue, Blue[i], false);
        }
        
        for (int i = 0; i < PlayerCount; ++i)
        {
            if (ResetStat)
            {
                Red[i].ResetStat(CreateStat(TeamType.Red));
            }
            game.AddChampion(redChamps[i].Name, TeamType.Red, Red[i], false);
        }

        if (RandomStrategy)
        {
            game.SetStrategy(CreateRandomStrategy(), CreateRandomStrategy());
        }
        
        var gameTask = GameRunner.RunGameTask(game);
        yield return gameTask;
        
        Data.Add(new GameResultData(game));

        // The whole Data list is rewritten after every game, so stopping partway still leaves
        // every finished game on disk.
        FileStream saveFile = File.Create(Path.Combine(Application.dataPath, string.Format("BanpickTest/data{0}.txt", PlayerCount)));
        new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter().Serialize(saveFile, Data);
        saveFile.Close();
        Debug.Log("Done");

    }

    public IEnumerator PlayMultiMatch(int count)
    {
        for (int i = 0; i < count; ++i)
        {
            yield return PlayRandomMatchRoutine(i);
        }
    }

    /// <summary>
    /// Chooses one side's drafter for a match. Both sides receive the same seed for their
    /// RandomWrapper. The random drafter's weights are set to the 50 to 200 range.
    /// </summary>
    private IBanPick CreateBanpick(TeamType team, int seed, int index)
    {
        if (team == TeamType.Blue)
        {
            if (index < RandomCount)
            {
                RandomBanPick blueRandom = new RandomBanPick(Config.Game, Patch, new RandomWrapper(seed));
                blueRandom.ApplyRandomWeight(new RangeInfo(){Min = 50, Max = 200});
                return blueRandom;
            }

            if (BlueOriginal)
            {
                return new MonteBanPick(blueOriginal, Config.Game, Patch, new RandomWrapper(seed), Rule, BlueMonteK);
            }
            else
            {
                // The PredictionModel field is assigned only on this branch, so after a random or
                // Original draft it still holds whatever an earlier call stored.
                blueNetwork = new PredictionModel();
                return new MtcsBanPick(blueNetwork, Config.Game, Patch, new RandomWrapper(seed), Rule, 0.4f, BlueMonteK);
            }
        }

        if (index < RandomCount)
        {
            RandomBanPick redRandom = new RandomBanPick(Config.Game, Patch, new RandomWrapper(seed));
            redRandom.ApplyRandomWeight(new RangeInfo(){Min = 50, Max = 200});
            return redRandom;
        }
        
        if (RedOriginal)
        {
            return new MonteBanPick(redOriginal, Config.Game, Patch, new RandomWrapper(seed), Rule, RedMonteK);
        }

        redNetwork = new PredictionModel();
        return new MtcsBanPick(redNetwork, Config.Game, Patch, new RandomWrapper(seed), Rule, 0.4f, RedMonteK);
    }

    private PredictionModel blueNetwork;
    private PredictionModel redNetwork;

    /// <summary>
    /// Runs one drafted match. After resetting stats and drafting both sides, it records a
    /// prediction, plays the game and then fits both MultiNetworks and the View. Only matches at or
    /// past RandomCount update the win counters.
    /// </summary>
    public IEnumerator PlayRandomMatchRoutine(int index)
    {
        int seed = UnityEngine.Random.Range(0, 1000000000);

        System.Diagnostics.Stopwatch sw = new System.Diagnostics.Stopwatch();
        sw.Start();
        
        for (int i = 0; i < PlayerCount; ++i)
        {
            if (ResetStat)
            {
                Blue[i].ResetStat(CreateStat(TeamType.Blue));
            }
        }
        
        for (int i = 0; i < PlayerCount; ++i)
        {
            if (ResetStat)
            {
                // Each red athlete is reset from the blue athlete in the same slot, so when
                // ResetStat is on, RedStatMin and RedStatMax play no part and the teams differ
                // only through the draft.
                Red[i].ResetStat(Blue[i].GetRawStat());
            }
        }
        
        // Blue[0].Team and Red[0].Team supply the teams, so both lists must hold at least one
        // athlete.
        Game game = new Game(PlayerCount, 1, 1, Config.Game, Blue[0].Team, Red[0].Team, new RandomWrapper(seed), false, new GameRule());

        IBanPick blueBanpick = CreateBanpick(TeamType.Blue, seed, index);
        IBanPick redBanpick = CreateBanpick(TeamType.Red, seed, index);
        // RunBanpick returns one PickInfo list per side, and each list must hold at least
        // PlayerCount entries for the loops below.
        var banResult = BanpickUtil.RunBanpick(blueBanpick, redBanpick, game, Rule);
        List<PickInfo> blueBest = banResult.Item1;
        List<PickInfo> redBest = banResult.Item2;

        for (int i = 0; i < PlayerCount; ++i)
        {
            game.AddChampion(blueBest[i].Champ.Name, TeamType.Blue, blueBest[i].Athlete, false);
        }
        
        for (int i = 0; i < PlayerCount; ++i)
        {
            game.AddChampion(redBest[i].Champ.Name, TeamType.Red, redBest[i].Athlete, false);
        }

        // This falls back to the red model when blue uses MultiNetwork, and to the blue MultiNetwork
        // when neither side made a PredictionModel (random drafts, or both Original flags).
        IModel predictor = (IModel)blueNetwork ?? (IModel)redNetwork ?? blueOriginal;
        // The prediction is made before the game runs and before this match is fitted, so the hit
        // rate measures forecasting rather than recall.
        float pred = predictor.Predict(blueBest, redBest, game.BlueStrategy, game.RedStrategy);
        bool isBlueUp = pred > ((INewNetwork)predictor).Mid / 2;
        
        Debug.Log(pred);
        
        sw.Stop();
        
        var gameTask = GameRunner.RunGameTask(game);
        yield return gameTask;
        
        Data.Add(new GameResultData(game));
        
        // Results feed the store's ChampionPatch, which CheckPatchRoutine's PatchGame call later
        // acts on.
        Store.Global.Get<ChampionPatch>().ApplyMatchResult(game, true);

        Panel.Result(game);
        View.ApplyMatch(blueBest, redBest, game.BlueScore, game.RedScore);
        blueOriginal.Fit(blueBest, redBest, game.BlueScore, game.RedScore, game.BlueStrategy, game.RedStrategy);
        redOriginal.Fit(blueBest, redBest, game.BlueScore, game.RedScore, game.BlueStrategy, game.RedStrategy);
        
        // Random-draft matches still add to Fit and train both MultiNetworks, even though they are
        // left out of the counters below.
        Fit.Add(isBlueUp && game.BlueScore > game.RedScore || !isBlueUp && game.BlueScore < game.RedScore);
        
        if (index >= RandomCount)
        {
            if(game.BlueScore > game.RedScore) BlueWin++;
            else RedWin++;
            
            if (isBlueUp)
            {
                BluePickWin++;
            }
            else
            {
                RedPickWin++;
            }
        }
        
        DrawFit();
    }

    public ChampValueList View;

    public PropertyConfig Property;

    public Text FitText1;
    public Text FitText2;
    public Text FitText3;
    
    private MultiNetwork blueOriginal;
    private MultiNetwork redOriginal;

    private List<float> OnWin = new List<float>();
    private List<float> OnLose = new List<float>();

    /// <summary>
    /// Shows three lines of text: figures for the last 50 matches, figures for every match since
    /// start-up, and the four win counters. Each line gives hit count and hit percentage, and the
    /// first two also give the mean prediction on actual wins and losses, using 0 when a list is
    /// empty.
    /// </summary>
    private void DrawFit()
    {
        // Mathf.Max with one argument returns it unchanged, and a negative Skip count skips
        // nothing, so with fewer than 50 entries the whole list is used.
        var recent = Fit.Skip(Mathf.Max(Fit.Count - 50)).ToList();
        var winRecent = OnWin.Skip(Mathf.Max(OnWin.Count - 50)).ToList();
        var loseRecent = OnLose.Skip(Mathf.Max(OnLose.Count - 50)).ToList();
        FitText1.text = string.Format("최근 50 경기, {0} 맞춤, 적중: {1:0.00} %, on win : {2:0.00}, on lose : {3:0.00}", recent.Where(f => f).Count(), recent.Where(f => f).Count() * 100f / recent.Count, winRecent.Count == 0 ? 0 : winRecent.Average(), loseRecent.Count == 0 ? 0 : loseRecent.Average());
        FitText2.text = string.Format("현재 모델 {0} 경기, {1} 맞춤, 적중: {2:0.00} %, on win : {3:0.00}, on lose : {4:0.00}", Fit.Count, Fit.Where(f => f).Count(), Fit.Where(f => f).Count() * 100f / Fit.Count, OnWin.Count == 0 ? 0 : OnWin.Average(), OnLose.Count == 0 ? 0 : OnLose.Average());
        FitText3.text = string.Format("블루 승: {0}, 레드 승: {1}, 블루 평가 승: {2}, 레드 평가 승: {3}", BlueWin, RedWin, BluePickWin, RedPickWin);
    }
}
