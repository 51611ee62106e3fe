/*
 * Runs one match simulation. Entities are registered in All and Live, and Run applies champion
 * passives and start events, refills HP, then steps RunFrame until IsEnd. Each frame clears
 * EntityEvents, advances Frame and applies sudden-death damage late in the game. It then takes the
 * live entities in a shuffled order through respawn, Run and RunState, and pushes overlapping
 * units apart. Frame, the score fields and the GameRule feed the length, draw and end checks.
 * FindChampions and the other queries read Live, GetEntity and GetAllEntity also see removed
 * entities, and SaveStat turns the finished state into a GameStat and files it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Unity.Profiling;
using Debug = UnityEngine.Debug;

/// <summary>
/// Snapshot of one frame for playback: the entities whose StartFrame is that frame and the events
/// logged during it.
/// </summary>
[System.Serializable]
public class GameFrameData
{
    public bool IsLast;
    public List<EntitySpawnData> Spawned = new List<EntitySpawnData>();
    public List<EntityEvent> EntityEvents = new List<EntityEvent>();
}

public class Game
{
    public IRandomInterface Random;

    public GameConfig Config;
    public int Frame = 0;
    private int NextName = 0;
    public readonly int NeedWin;
    public readonly int Set;
    public int GameLength => Rule.GameLength(Config.Setting);
    public int BlueScore;
    public int RedScore;
    public int RespawnTime => Rule.RespawnTime(Config.Setting);
    public readonly TeamInfo BlueTeam;
    public readonly TeamInfo RedTeam;
    public List<string> BlueBan = new List<string>();
    public List<string> RedBan = new List<string>();
    public readonly bool LogEvent;
    public List<Entity> Live = new List<Entity>();
    public List<Entity> All = new List<Entity>();
    public List<EntityEvent> EntityEvents = new List<EntityEvent>();
    private List<IGameEvent> Events = new List<IGameEvent>();
    public int PlayerCount;

    /// <summary>
    /// Built on each read. EntityEvents is copied because RunFrame clears the live list at the
    /// start of the next frame.
    /// </summary>
    public GameFrameData NowState
    {
        get
        {
            List<EntitySpawnData> spawned = new List<EntitySpawnData>();
            foreach(Entity e in All)
            {
                if (e.StartFrame == Frame) spawned.Add(e.SpawnData);
            }

            return new GameFrameData
            {
                Spawned = spawned,
                EntityEvents = new List<EntityEvent>(EntityEvents),
                IsLast = IsEnd
            };
        }
    }

    private GameRule Rule;

    public Strategy BlueStrategy;
    public Strategy RedStrategy;
    public Strategy GetStrategy(Targetable entity)
    {
        return GetStrategy(entity.Team);
    }

    /// <summary>
    /// Every team value other than Blue maps to the red side, here and in GetLastUlt.
    /// </summary>
    public Strategy GetStrategy(TeamType team)
    {
        if(team == TeamType.Blue)
        {
            return BlueStrategy;
        }
        else
        {
            return RedStrategy;
        }
    }

    /// <summary>
    /// Both start far below any reachable Frame, which begins at 0 and only grows.
    /// </summary>
    public int BlueLastUlt = -9999;
    public int RedLastUlt = -9999;
    public int GetLastUlt(Targetable entity)
    {
        if(entity.Team == TeamType.Blue)
        {
            return BlueLastUlt;
        }
        else
        {
            return RedLastUlt;
        }
    }

    /// <summary>
    /// Besides storing both strategies, this resets the ult wait on every action of each unlinked
    /// champion in Live. Champions added afterwards are not touched by this call.
    /// </summary>
    public void SetStrategy(Strategy blue, Strategy red)
    {
        BlueStrategy = blue;
        RedStrategy = red;
        foreach (Champion champion in FindChampions(null))
        {
            foreach (ActionPlayer action in champion.Actions)
            {
                action.SetUltWait();
            }
        }
    }

    /// <summary>
    /// A null rule falls back to the base GameRule, whose defaults read GameLength and RespawnTime
    /// straight from Config.Setting.
    /// </summary>
    public Game(int playerCount, int set, int needWin, GameConfig config, TeamInfo blue, TeamInfo red, IRandomInterface random, bool logEvent = true, GameRule rule = null, Strategy blueStrategy = default, Strategy redStrategy = default)
    {
        LogEvent = logEvent;
        Set = set;
        NeedWin = needWin;
        Config = config;
        Random = random;
        BlueTeam = blue;
        RedTeam = red;
        PlayerCount = playerCount;
        BlueStrategy = blueStrategy;
        RedStrategy = redStrategy;
        Rule = rule ?? new GameRule();
    }

    public PatchData UpdatePatch(PatchData patch)
    {
        return Rule.UpdatePatch(Config, patch);
    }

    public AthleteMatch UpdateAthlete(AthleteMatch athlete)
    {
        return Rule.UpdateAthlete(athlete);
    }
    
    public void AddEvent(IGameEvent e)
    {
        Events.Add(e);
    }

    /// <summary>
    /// The finder gets the average integer position of the team's living unlinked champions, or
    /// start when none are alive. For example, champions at (10,20) and (31,40) give (20,30) after
    /// integer division.
    /// </summary>
    PathFinderInt BuildPathFinder(Vector2Int start, TeamType team, SideType side)
    {
        Strategy strategy = GetStrategy(team);
        List<Champion> champions = FindChampions(c => c.Team == team && !c.IsDead);
        Vector2Int avg = default;
        if (champions.Count == 0) avg = start;
        else
        {
            foreach (Champion c in champions)
            {
                avg.x += c.Position.x;
                avg.y += c.Position.y;
            }
            avg.x /= champions.Count;
            avg.y /= champions.Count;
        }
        return new PathFinderInt(Config.Setting.Width, Config.Setting.Height, start, Config.Setting.Radius, team, side, strategy.Distance, avg);
    }

    /// <summary>
    /// Every target becomes a goal whose reach is distance plus both radii, e.g. 5 + 3 + 2 = 10. An
    /// empty list adds no goals.
    /// </summary>
    public List<Vector2Int> FindPath<T>(Targetable from, List<T> to, int distance, TeamType team, SideType side) where T : Entity
    {
        PathFinderInt pathfinder = BuildPathFinder(from.Position, team, side);
        foreach(T t in to)
        {
            pathfinder.AddGoal(new Goal()
            {
                Center = t.Position,
                From = distance + t.Radius + from.Radius
            });
        }
        return pathfinder.Find();
    }

    /// <summary>
    /// With LogEvent off no entity event is kept, so NowState carries none.
    /// </summary>
    public void AddEvent(EntityEvent e)
    {
        if (!LogEvent) return;
        EntityEvents.Add(e);
    }

    /// <summary>
    /// Names are handed out as 0, 1, 2 and so on, and GetEntity tries a name as an index into All
    /// first.
    /// </summary>
    public int AllocName()
    {
        int result = NextName;
        NextName++;
        return result;
    }

    /// <summary>
    /// Takes the champion's patch from the global ChampionPatch record with id 0.
    /// </summary>
    public int AddChampion(string name, TeamType team, Athlete athlete, bool isChange = false)
    {
        return AddChampion(name, team, athlete, isChange, Store.Global.Get<ChampionPatch>(0).GetPatch(name));
    }

    /// <summary>
    /// The entity is registered before the athlete is set, so the champion is already in Live and
    /// All when SetAthlete runs.
    /// </summary>
    public int AddChampion(string name, TeamType team, Athlete athlete, bool isChange, PatchData patch)
    {
        Champion champ = Config.GetEntity<ChampionInfo>(name).Create(this, team, patch, LinkType.None);
        int result = AddEntity(champ);
        champ.SetAthlete(new AthleteMatch(athlete), isChange);
        return result;
    }

    /// <summary>
    /// Returns the entity's Name; this method does not assign it.
    /// </summary>
    public int AddEntity(Entity e)
    {
        Live.Add(e);
        All.Add(e);
        return e.Name;
    }

    /// <summary>
    /// Drops the entity from Live only, after logging a removal event for the current frame. It
    /// stays in All, so GetEntity and GetAllEntity still find it.
    /// </summary>
    public void RemoveEntity(Entity e)
    {
        AddEvent(new RemoveEntityEvent(e.Name, Frame));
        Live.Remove(e);
    }

    void RunFrame()
    {
        // Events are per frame: whatever was read from the previous frame, for instance in the
        // after callback, is discarded here.
        EntityEvents.Clear();

        using (new ProfilerMarker("RunFrame").Auto())
        {
            Frame++;
            // Throws once Frame reaches ten times GameLength, which caps how far repeated draws
            // can extend the loop.
            if (Frame >= GameLength * 10)
            {
                throw new InvalidProgramException();
            }

            // Sudden death begins ten seconds' worth of frames after GameLength. From then, every
            // half second each live champion takes Random.Range(1, 5) plus 30 per whole second
            // elapsed; for example, 45 frames in at 20 frames per second adds 30 * 2 = 60. With a
            // null user, ApplyDamage counts no defence.
            int realEndFrame = GameLength + Config.Setting.FramePerSecond * 10;
            if (Frame >= realEndFrame && Frame % (Config.Setting.FramePerSecond / 2) == 0)
            {
                foreach (Entity entity in Live)
                {
                    if (entity is Champion champion)
                    {
                        int value = Random.Range(1, 5) + 30 * ((Frame - realEndFrame) / Config.Setting.FramePerSecond);
                        champion.ApplyDamage(null, value, false);
                    }
                }
            }

            // The shuffled copy gives a random processing order each frame and lets entities be
            // added to or removed from Live while these loops run.
            List<Entity> liveShuffle = new List<Entity>(Live);
            Random.Shuffle(liveShuffle);

            // All respawns happen before any entity acts, and all Run calls finish before any
            // state runs, so each pass sees the results of the one before.
            foreach (Entity entity in liveShuffle)
            {
                (entity as Champion)?.HandleRespawn();
            }

            foreach (Entity entity in liveShuffle)
            {
                entity.Run();
            }
            foreach (Entity entity in liveShuffle)
            {
                (entity as Targetable)?.RunState();
            }
            HandleOverlap();
        }
    }

    /// <summary>
    /// Pushes apart live, targetable, non-ignored actionables whose Distance is within Radius
    /// squared. Super-armored units and those in a MoveState are never pushed, but they still push
    /// others.
    /// </summary>
    void HandleOverlap()
    {
        List<Targetable> live = new List<Targetable>();
        foreach (Entity entity in Live)
        {
            if (entity is Actionable actionable && !actionable.IsDead && actionable.CanTarget && !actionable.Ignored)
            {
                live.Add(actionable);
            }
        }

        int checking = Config.Setting.Radius * Config.Setting.Radius;

        List<Targetable> moved = new List<Targetable>();
        foreach (Targetable hit in live)
        {
            if (hit.SuperArmor) continue;
            if (hit.FindState<MoveState>() != null) continue;

            foreach(Targetable hit2 in live)
            {
                if (hit == hit2) continue;
                if (hit.Distance(hit2) > checking) continue;

                // Each close neighbour moves hit 3 units away from it, using positions already
                // changed earlier in this loop. Units on the same spot get a random direction, and
                // the result is clamped to stay Radius inside the map.
                Vector2 dir = hit.Position - hit2.Position;
                if (dir == Vector2.zero) dir = Random.UnitDir();
                dir.Normalize();
                hit.Position = Vector2Int.FloorToInt((Vector2)hit.Position + dir * 3);

                int w = Config.Setting.Width;
                int h = Config.Setting.Height;
                hit.Position.x = Mathf.Clamp(hit.Position.x, Config.Setting.Radius, w - Config.Setting.Radius);
                hit.Position.y = Mathf.Clamp(hit.Position.y, Config.Setting.Radius, h - Config.Setting.Radius);
                // A unit pushed by several neighbours is added once per push, giving several
                // MoveEvents that all carry its final position.
                moved.Add(hit);
            }
        }

        foreach(Targetable m in moved)
        {
            AddEvent(new MoveEvent(m.Name, Frame, m.Position, false));
        }
    }

	/// <summary>
	/// A draw at or past GameLength keeps the match running, which is how the overtime and
	/// sudden-death frames are reached.
	/// </summary>
	public bool IsEnd => Frame >= GameLength && !IsDraw;
    public bool IsDraw => Rule.IsDraw(this);

    public delegate void FrameAction();

    /// <summary>
    /// Order matters: passives first, then start events, then HP is set to MaxHp, so HP starts at
    /// whatever MaxHp those steps leave. before and after wrap each frame, and last runs once after
    /// the end.
    /// </summary>
    public void Run(FrameAction before = null, FrameAction after = null, FrameAction last = null)
    {
        List<Champion> allchamp = FindChampions();
        foreach(Champion e in allchamp)
        {
            e.RunPassive();
        }

        foreach (IGameEvent e in Events)
        {
            e.OnStart(this);
        }

        foreach(Champion champ in allchamp)
        {
            champ.Hp = champ.MaxHp;
        }

        while(!IsEnd)
        {
            before?.Invoke();
            RunFrame();
            after?.Invoke();
        }

        last?.Invoke();
    }

    public delegate bool EntityFilter<T>(T c) where T : Entity;

    /// <summary>
    /// Unlike FindChampions, this skips Ignored entities but does not check LinkState.
    /// </summary>
    public List<string> FindChampionIDs(EntityFilter<Champion> filter = null)
    {
        List<string> result = new List<string>();
        foreach (Entity e in Live)
        {
            if (e.Ignored) continue;

            if (e is Champion champ)
            {
                if (filter == null || filter(champ)) result.Add(champ.ID);
            }
        }

        return result;
    }

    /// <summary>
    /// Only unlinked champions still in Live; Ignored ones are included.
    /// </summary>
    public List<Champion> FindChampions(EntityFilter<Champion> filter = null)
    {
        List<Champion> result = new List<Champion>();
        foreach (Entity e in Live)
        {
            if (e is Champion champ && champ.LinkState == LinkType.None)
            {
                if (filter == null || filter(champ)) result.Add(champ);
            }
        }

        return result;
    }

    /// <summary>
    /// Random point inside the team's spawn rect; any non-Blue team uses the red one.
    /// </summary>
    public Vector2Int GetRespawnPosition(TeamType team)
    {
        SpawnRect rect = team == TeamType.Blue ? Config.Setting.BlueSpawn : Config.Setting.RedSpawn;
        return Random.Range(rect.Rect);
    }

    public T GetEntity<T>(int id) where T : Entity
    {
        // Entities may be added in another order than their ids were given (a clone's passive can
        // add an entity before the clone), so the index is checked.
        Entity e = id < All.Count && All[id].Name == id ? All[id] : All.Find(a => a.Name == id);
        return e as T;
    }

    public List<T> GetAllLiveEntity<T>(EntityFilter<T> filter = null) where T : Entity
    {
        List<T> result = new List<T>();
        foreach (Entity e in Live)
        {
            if (e.Ignored) continue;

            if (e is T c)
            {
                if (filter == null || filter(c)) result.Add(c);
            }
        }

        return result;
    }

    /// <summary>
    /// Reads All, so removed and dead entities are included; Ignored ones are still skipped.
    /// </summary>
    public List<T> GetAllEntity<T>(EntityFilter<T> filter = null) where T : Entity
    {
        List<T> result = new List<T>();
        foreach (Entity e in All)
        {
            if (e.Ignored) continue;

            if (e is T c)
            {
                if (filter == null || filter(c)) result.Add(c);
            }
        }

        return result;
    }

    public void SaveStat(MatchSchedule schedule)
    {
        // A tie counts as a red win.
        TeamType winTeam = BlueScore > RedScore ? TeamType.Blue : TeamType.Red;
        List<Champion> champ = FindChampions(null);
        List<AthleteMatchStat> stat = champ.Select(c => new AthleteMatchStat
        {
            AthleteID = c.Athlete.ID,
            Stat = c.Stat.Stat
        }).ToList();
        SaveStat(schedule, winTeam, BlueScore, RedScore, stat);
    }

    public GameStat SaveStat(MatchSchedule schedule, TeamType winTeam, int blueScore, int redScore, List<AthleteMatchStat> champStat)
    {
        // Without a competition nothing is recorded and null is returned.
        if (schedule.Competition == null) return null;

        List<Champion> bluechamp = FindChampions(c => c.Team == TeamType.Blue);
        List<Champion> redchamp = FindChampions(c => c.Team == TeamType.Red);
        // IsOvertime means play went past GameLength, and IsSuddenDeath uses the same threshold as
        // the damage in RunFrame.
        GameStat stat = new GameStat
        {
            ScheduleID = schedule.ID,
            Season = schedule.Date.Season,
            Day = schedule.Date.Day,
            BlueBan = BlueBan,
            RedBan = RedBan,
            BlueScore = blueScore,
            RedScore = redScore,
            BluePick = bluechamp.Select(c => c.ID).ToList(),
            RedPick = redchamp.Select(c => c.ID).ToList(),
            BlueTeamID = BlueTeam.ID,
            RedTeamID = RedTeam.ID,
            WinTeam = winTeam,
            Set = Set,
            ChampStat = champStat,
            IsOvertime = Frame > GameLength,
            IsSuddenDeath = Frame >= GameLength + Config.Setting.FramePerSecond * 10
        };
        stat.SendEvent(Config, bluechamp, redchamp);

        // The stat is kept and sent to clients only for the competition of the TeamInfo stored
        // under id 0, or while the network state is in game. The per-competition champion stat is
        // updated either way when one exists.
        if (schedule.Competition == Store.Global.Get<TeamInfo>(0).Participating || NetworkHandler.Instance.State.IsInGame())
        {
            Store.Global.Add(stat);
            NetworkHandler.Instance.BroadcastToClient(
                new SyncGameStatPacket
			    {
				    Stat = stat
			    }, false);
        }

        CompetitionChampionStat statorigin = Store.Global.QuerySingle<CompetitionChampionStat>(s => s.Competition == schedule.Competition);
        statorigin?.Add(stat);

        // In a league without playoffs, each team with UseKey gets its TodayData updated, with the
        // scores swapped so its own score comes first.
        if (schedule.Competition is League league && league.Playoff == null)
        {
            if (BlueTeam.UseKey)
            {
                TodayData blueData = Store.Global.Get<TodayData>(BlueTeam.ID);
                blueData.ApplyGame(blueScore, redScore, stat.BluePick);
            }
            if (RedTeam.UseKey)
            {
                TodayData redData =Store.Global.Get<TodayData>(RedTeam.ID);
                redData.ApplyGame(redScore, blueScore, stat.RedPick);
            }
        }

        return stat;
    }
}
