/*
 * Plays back a match as a stream of frames, whether they are computed locally by GameRunner or
 * received from the server. Run registers its own handlers, picks the frame queue and starts
 * ViewRoutine. ViewRoutine takes one frame at a time, spawns its entity views and dispatches its
 * events through HandleEvent to the handlers that views registered with Subscribe. It then updates
 * the clock and waits out the frame's time. Init must supply the Game before Run, because the
 * team, the pacing and the offline frame source all read it.
 */
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using ZeroFormatter;
using UnityEngine.Networking;
using Newtonsoft.Json;
using System.Linq;

public class GameView : MonoBehaviour
{
    public MatchHandler Handler;
	public Text RemainTime;
	public Config Config;

    public delegate void EventHandler<T>(T context) where T : EntityEvent;
    public delegate bool Predicate<T>(T context) where T : EntityEvent;
    /// <summary>
    /// Keys are the short type Name, and dispatch uses the event's runtime type. A handler
    /// therefore only receives events of exactly the type it subscribed with, not subclasses.
    /// </summary>
    readonly Dictionary<string, List<EventHandler<EntityEvent>>> Handlers = new Dictionary<string, List<EventHandler<EntityEvent>>>();

	public bool IsPlay = false;
    Game Game = null;
    public int NowFrame;
    
    protected List<GameObject> EntityViews = new List<GameObject>();

    /// <summary>
    /// Any case other than a red team ID that matches, including a missing red team, yields Blue.
    /// </summary>
    public TeamType PlayerTeam => this.Game.RedTeam?.ID == NetworkHandler.PlayerIndex ? TeamType.Red : TeamType.Blue;

    /// <summary>
    /// Returns whole seconds because integer division truncates, e.g. 630 frames at 60 fps gives
    /// 10.
    /// </summary>
    public int RespawnTime()
    {
        if(!Handler)
            return Config.Game.Setting.RespawnTime / Config.Game.Setting.FramePerSecond;
		return Handler.GetRule().RespawnTime(Config.Game.Setting) / Config.Game.Setting.FramePerSecond;
    }

	public GameObject GetChampionView(int id) =>  EntityViews.Find(v => v.GetComponent<EntityView>().Info.Name == id);
	public List<GameObject> GetViewByTeam(TeamType team) => EntityViews.FindAll(v => v.GetComponent<EntityView>().Info is TargetableSpawnData t && t.Team == team);
	public void Subscribe<T>(Predicate<T> pred, EventHandler<T> handler) where T : EntityEvent
	{
		// Unity's bool conversion is false for a destroyed object, so a handler whose owning
		// component has been destroyed is skipped. It still stays in the list.
		void HandlerImpl(EntityEvent context)
		{
            if (!pred(context as T)) 
                return;
            if (handler.Target is MonoBehaviour monoBehaviour && !monoBehaviour) 
                return;

			handler(context as T);
		}

		// The list is created on the first subscription for that event type.
		if (!Handlers.ContainsKey(typeof(T).Name))
			Handlers.Add(typeof(T).Name, new List<EventHandler<EntityEvent>>());
		Handlers[typeof(T).Name].Add(HandlerImpl);
	}

	public void Subscribe<T>(int id, EventHandler<T> handler) where T : EntityEvent
	{
		Subscribe<T>(e => e.Entity == id, handler);
	}

	public void Subscribe<T>(EventHandler<T> handler) where T : EntityEvent
	{
		Subscribe<T>(e => true, handler);
	}

	/// <summary>
	/// Run's own subscriptions are cleared too, so the next Run re-adds them. Clearing IsPlay holds
	/// ViewRoutine at its pause loop.
	/// </summary>
	public void ResetAll()
	{
        Handlers.Clear();
        foreach (var view in EntityViews)
        {
            Destroy(view);
        }
		EntityViews.Clear();
        IsPlay = false;
	}

    public void Init(Game game)
    {
        this.Game = game;
    }

    readonly List<int> Kills = new List<int>();

    /// <summary>
    /// Only counts when not in an online game, and only the player's team's kills, which are
    /// recorded by frame. Three kills with frames 100, 200 and 280 at 60 fps span 180 ≤ 180, so
    /// they count as a triple.
    /// </summary>
    void CheckKillAchievement(KillEvent e)
    {
        if(NetworkHandler.Instance.State.IsInGame())
            return;

        if(e.Team != PlayerTeam)
            return;
        Kills.Add(e.Frame);


        if(Kills.Count >= 3) {
            var last = Kills.Skip(Kills.Count - 3).ToList();
            // Re-checked on each of the team's kills, so a streak of four can award it twice.
            if(last[last.Count - 1] - last[0] <= Config.Game.Setting.FramePerSecond * 3) 
            {
                SteamworksHandler.AddStatInt("TripleKill", 1);
                SteamworksHandler.SetAchievement("28_KILL_ALL3");
            }
        }
        // Four kills qualify if their span is within four seconds' worth of frames.
        if(Kills.Count >= 4) {
            var last = Kills.Skip(Kills.Count - 4).ToList();
            if(last[last.Count - 1] - last[0] <= Config.Game.Setting.FramePerSecond * 4) 
            {
                SteamworksHandler.AddStatInt("QuadraKill", 1);
                SteamworksHandler.SetAchievement("28_KILL_ALL4");
            }
        }
    }

    IEnumerator Playing;
    public void Run()
	{
        Kills.Clear();
        // The static queue is replaced first so that frames left over from an earlier match are
        // not played. Packets that arrive after this point go into the new queue.
        ClientQueue = new ConcurrentQueue<GameFrameData>();
		var frames = GetFrames();

		Subscribe<RemoveEntityEvent>(e =>
        {
            var obj = EntityViews.Find(view => view.GetComponent<EntityView>().Info.Name == e.Entity);
            EntityViews.Remove(obj);
            Destroy(obj);
        });

		Subscribe<RespawnEvent>(e =>
		{
			var obj =  GetChampionView(e.Entity);
			StartCoroutine(RespawnRoutine(obj, e));
		});

        Subscribe<KillEvent>(CheckKillAchievement);
		// The enumerator is kept so that Stop can end this playback.
		Playing = ViewRoutine(frames);
		StartCoroutine(Playing);
	}

    /// <summary>
    /// The queue is static so that the static packet handler can fill it without an instance.
    /// </summary>
    private static ConcurrentQueue<GameFrameData> ClientQueue = new ConcurrentQueue<GameFrameData>();
    private ConcurrentQueue<GameFrameData> GetFrames()
    {
        if(NetworkHandler.Instance.State.IsInGame())
        {
            return ClientQueue;
        }
        else
        {
            return GameRunner.RunGame(Game);
        }
    }

    [SubscribePacket]
    public static void OnGameFrame(GameFramePacket packet)
    {
        ClientQueue.Enqueue(packet.Frame);
    }

    protected IEnumerator RespawnRoutine(GameObject obj, RespawnEvent e)
	{
		// Falls back to the "SpawnEffect" effect when the event names none. The champion handles
		// the respawn 0.3 s after the effect appears.
		var effect = Instantiate<GameObject>(Config.GetEffect(e.Effect ?? "SpawnEffect"));	
		effect.transform.SetParent(this.transform);
		effect.transform.localPosition = new Vector3(e.Position.x, e.Position.y);

        yield return new WaitForSeconds(0.3f);
        obj.GetComponent<ChampionView>().HandleRespawn(e);
	}

	public void HandleEvent(EntityEvent context)
	{
        // An exception is logged and skips that event's remaining handlers, but the frame loop
        // carries on.
        try
        {
            if (!Handlers.ContainsKey(context.GetType().Name))
                return;

            var handlers = Handlers[context.GetType().Name];
            {
                foreach (var handler in Handlers[context.GetType().Name])
                {
                    handler(context);
                }
            }
        }
        catch(Exception e)
        {
			Debug.LogError(e);
        }
    }

    public float PlaySpeed = 1;
    /// <summary>
    /// Seconds per frame at the current speed, e.g. 60 fps at speed 2 gives about 0.0083 s.
    /// </summary>
    public float FrameSec => 1f / Game.Config.Setting.FramePerSecond / PlaySpeed;
    protected IEnumerator ViewRoutine(ConcurrentQueue<GameFrameData> frames)
	{
        NetworkHandler network = GameObject.FindGameObjectWithTag("NetworkHandler").GetComponent<NetworkHandler>();

		// Time owed is carried across frames. Each frame adds FrameSec and the wait loop subtracts
		// real time, so an overshoot shortens the next frame's wait and the average pace holds.
		float wait = 0;
        int frame = 0;


		while (true)
		{
            NowFrame = frame;
            wait += FrameSec;

			GameFrameData now;

			// Yields each Unity frame until the next game frame is available, so playback can
			// stall on network or simulation.
			while(!frames.TryDequeue(out now)) {
                yield return null;
            }

            foreach (var s in now.Spawned)
			{
				var obj = Instantiate<GameObject>(Config.ViewInfo.Find(v => v.Name == s.ID).ViewPrefab);  
                EntityViews.Add(obj);

                obj.transform.SetParent(this.transform);
                obj.GetComponent<EntityView>().Init(this, s);
			}

            foreach (var e in now.EntityEvents)
		    {
				HandleEvent(e);
            }

			if (RemainTime)
			{
                if (frame <= Game.GameLength)
                {
    				// Remaining time is scaled by play speed, e.g. length 3600, frame 600 and
    				// FrameSec 1/60 shows 50.
    				var remain = ((Game.GameLength - frame) * FrameSec);
    				RemainTime.text = $": {Mathf.FloorToInt(remain)}";
                }
			}

            if (Handler)
			    Handler.HandleFrame(frame);
			// Pausing happens after the frame has been applied, so the screen shows the current
			// frame while paused.
			while (!IsPlay) 
            {
                yield return null;
            }

			// Holds an extra second on the first frame.
			if(frame == 0)
				yield return new WaitForSeconds(1f);

            while (wait > 0)
            {
                yield return null;
                wait -= Time.deltaTime;
            }

            // Only a frame marked last ends playback, after its own wait.
            if (now.IsLast)
                break;

            now = null;
            frame++;
        }

        if(Handler)
		    Handler.EndMatch();
	}

    public void Stop()
    {
        StopCoroutine(Playing); 
    }

    public void Swap(MatchAthleteSlot slot1, MatchAthleteSlot slot2)
    {
        if(NetworkHandler.Instance.State.IsInGame())
        {
            NetworkHandler.Instance.SendToServer(new RequestAthleteSwapPacket {
                From = slot1.GetInfo().ID,
                To = slot2.GetInfo().ID
            });
        }
        else
        {
            RunSwap(slot1, slot2);
        }
    }
    
    public void RunSwap(MatchAthleteSlot slot1, MatchAthleteSlot slot2)
    {
        if(!NetworkHandler.Instance.State.IsInGame())
        {
            // Throws if no champion has the slot's athlete, since the first result is indexed.
            var champ1 = this.Game.FindChampions(c => c.Athlete.ID == slot1.GetInfo().ID)[0]; 
            var champ2 = this.Game.FindChampions(c => c.Athlete.ID == slot2.GetInfo().ID)[0]; 

            // Each champion takes the other slot's athlete.
            champ1.SetAthlete(new AthleteMatch(slot2.GetInfo()), Handler.IsChange(slot2.GetInfo())); 
            champ2.SetAthlete(new AthleteMatch(slot1.GetInfo()), Handler.IsChange(slot1.GetInfo())); 
        }

        // slot1's values are saved because slot1 is overwritten first. This display swap runs
        // online as well.
        var tempID = slot1.ID;
        var tempChampion = slot1.Champion;
        slot1.InitInfo(this, slot2.ID, slot2.Champion, false);
        slot2.InitInfo(this, tempID, tempChampion, false);
    }
}
