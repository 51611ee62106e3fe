/*
 * Drives the locker-room scene, in which one team's athletes and its coach walk in, take places,
 * speak and then walk out. Init clears earlier spawns, scatters random props and recolours the
 * room for the chosen side, and RunRoutine then spawns the people and animates their entry. The
 * other public coroutines act on spawned players, matched by athlete ID, and AfterSelectRoutine
 * sends the coach and the selected athletes back out and closes the door. Every object spawned
 * here goes into one shared Players list, which Init cleans up and which the entry and exit
 * routines poll until nobody is moving.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class LockerRoomView : MonoBehaviour
{
    public Sprite BlueBG, RedBG;
    public Sprite BlueChair, RedChair;
    public List<SpriteRenderer> Chairs;
    public List<Transform> CandSit;
    public List<LockerRoomPosition> Standing;
    public List<LockerRoomPosition> ChairSits;
    public Transform Start;
    public List<Transform> Path;
    public List<LockerRoomPosition> CandEnds;
    public LockerRoomPosition Coach;
    public RangeInfo ObjX, ObjY;
    public Animator Door;
    public Transform ReturnPath;
    public GameObject CoachPrefab;
    public GameObject PlayerPrefab;
    public GameObject ObjectPrefab;

    /// <summary>
    /// Holds props, athletes and the coach alike, so lookups below check for the needed component
    /// before using an entry.
    /// </summary>
    private readonly List<GameObject> Players = new List<GameObject>();

    /// <summary>
    /// Finds the speech bubble of the spot at exactly this world position, searching standing
    /// spots, then chair spots, then reserve end spots, and returns null if none matches.
    /// </summary>
    private LockerRoomBubble FindChat(Vector3 pos)
    {
        var find1 = Standing.Find(pi => pi.ViewPos.position == pos);
        if (find1 != null) return find1.Chat;

        var find2 = ChairSits.Find(pi => pi.ViewPos.position == pos);
        if (find2 != null) return find2.Chat;

        var find3 = CandEnds.Find(pi => pi.ViewPos.position == pos);
        if (find3 != null) return find3.Chat;

        return null;
    }

    /// <summary>
    /// Destroys whatever the previous run spawned before scattering new props and swapping the
    /// background and chair sprites for the side.
    /// </summary>
    public void Init(bool isBlue)
    {
        foreach(var player in Players)
        {
            Destroy(player);
        }
        Players.Clear();
        CreateObjects();
        GetComponent<SpriteRenderer>().sprite = isBlue ? BlueBG : RedBG;
        foreach(var chair in Chairs) chair.sprite = isBlue ? BlueChair : RedChair;
    }

    /// <summary>
    /// Stops any running entry or exit coroutine and opens the door, then calls SetPos on every
    /// spawned object that has a LockerRoomPeople component.
    /// </summary>
    public void SetPos()
    {
        StopAllCoroutines();
        Door.SetBool("Open", true);
        foreach(var obj in Players)
        {
            if (obj.GetComponent<LockerRoomPeople>())
                obj.GetComponent<LockerRoomPeople>().SetPos();
        }
    }

    private void CreateObjects()
    {
        // The integer overload excludes the maximum, so 4 to 7 props are created.
        var count = UnityEngine.Random.Range(4, 8);

        var prev = new List<Vector3>();
        for(var i = 0; i < count; i++)
        {
            var inst = Instantiate(ObjectPrefab);
            inst.transform.SetParent(transform, false);
            inst.transform.localPosition = new Vector2(ObjX.RandomInt(), ObjY.RandomInt());

            // Re-rolls a prop that lands within 10 units of an earlier one, giving up after about
            // 100 tries and keeping the last roll, so placement always finishes.
            for(var r = 0; prev.Any(o => Vector3.Distance(o, inst.transform.localPosition) <= 10f) && r <= 100; r++)
            {
                inst.transform.localPosition = new Vector2(ObjX.RandomInt(), ObjY.RandomInt());
            }

            // Props go into Players too, so the next Init destroys them along with the people.
            prev.Add(inst.transform.localPosition);
            Players.Add(inst);
        }
    }

    /// <summary>
    /// A zero delta gives "...", a positive delta picks from one shared positive array, and a
    /// negative delta picks from an array chosen by type and result, such as selected 2 with a loss
    /// giving "stadium.locker_room.type2.response.lose.negative[k]".
    /// </summary>
    private string MemberSay(int delta, int selected, bool win)
    {
        if (delta == 0) return "...";

        var deltaString = delta > 0 ? "positive" : "negative";
        if (deltaString == "positive")
        {
            var size = I18n.Info.Table.GetSize("stadium.locker_room.response.positive");
            return I18n.Info.Table.Get($"stadium.locker_room.response.positive[{UnityEngine.Random.Range(0, size)}]");
        }
        var prefix = $"stadium.locker_room.type{selected}.response.{(win ? "win" : "lose")}.negative";
        var arraySize = I18n.Info.Table.GetSize(prefix);
        return I18n.Info.Table.Get($"{prefix}[{UnityEngine.Random.Range(0, arraySize)}]");
    }

    /// <summary>
    /// Plays the attack effect on each spawned player whose ID matches, waiting for each in turn;
    /// the condition and defence routines below follow the same pattern.
    /// </summary>
    public IEnumerator AddAttack(Athlete athlete)
    {
        foreach(var obj in Players)
        {
            var player = obj.GetComponent<LockerRoomPlayer>();
            if (player && player.ID == athlete.ID)
            {
                yield return player.TriggerAttack(1.6f);
            }
        }
    }

    public IEnumerator AddDefence(Athlete athlete)
    {
        foreach (var obj in Players)
        {
            var player = obj.GetComponent<LockerRoomPlayer>();
            if (player && player.ID == athlete.ID)
            {
                yield return player.TriggerDefence(1.6f);
            }
        }
    }

    public IEnumerator AddCondition(Athlete athlete, int delta)
    {
        foreach (var obj in Players)
        {
            var player = obj.GetComponent<LockerRoomPlayer>();
            if (player && player.ID == athlete.ID)
            {
                yield return player.TriggerCondition(delta, 1.6f);
            }
        }
    }

    /// <summary>
    /// Shows text in the bubble of the spot the matching player is standing on, found through its
    /// exact position.
    /// </summary>
    public IEnumerator MemberSay(Athlete athlete, string text, bool waitReturn = false)
    {
        foreach (var obj in Players)
        {
            var player = obj.GetComponent<LockerRoomPlayer>();
            if (player && player.ID == athlete.ID)
            {
                var chat = FindChat(obj.transform.position);
                yield return chat.Run(text, 0.6f, waitReturn);
            }
        }
    }

    public void StopSay(Athlete athlete)
    {
        foreach (var obj in Players)
        {
            var player = obj.GetComponent<LockerRoomPlayer>();
            if (player && player.ID == athlete.ID)
            {
                FindChat(obj.transform.position).Stop();
            }
        }
    }

    /// <summary>
    /// The scene shows whichever scheduled team has ID 0, split into the first PlayerCount
    /// first-team athletes, who walk in, and the rest, who sit as reserves.
    /// </summary>
    public IEnumerator RunRoutine(MatchSchedule schedule)
    {
        // Copies are used so each matched athlete gets a spot no other athlete holds, without
        // emptying the serialized lists.
        var remainStanding = new List<LockerRoomPosition>(Standing);
        var remainChairs = new List<LockerRoomPosition>(ChairSits);

        var blueTeam = schedule.BlueTeam.ID == 0 ? schedule.BlueTeam : schedule.RedTeam;
        var athletes = blueTeam.Athletes.Where(a => a.Belong == AthleteBelong.FirstTeam).ToList();
        var matched = athletes.Take(schedule.PlayerCount).ToList();
        var reserve = athletes.Skip(schedule.PlayerCount).ToList();
        var players = new List<GameObject>();

        for(var i = 0; i < matched.Count; i++)
        {
            var inst = Create(PlayerPrefab, I18n.Info.Table.Get(matched[i].Name), false, matched[i].Look);
            inst.transform.position = Start.transform.position;
            inst.GetComponent<LockerRoomPlayer>().ID = matched[i].ID;
            inst.SetActive(false);
            players.Add(inst);
            inst.GetComponent<LockerRoomPeople>().IsCand = false;

            // A coin flip decides standing or sitting, and once standing spots run out every
            // remaining athlete takes a chair, so ChairSits must cover whatever Standing cannot.
            if (UnityEngine.Random.Range(0, 2) == 0 && remainStanding.Count > 0)
            {
                var pos = UnityEngine.Random.Range(0, remainStanding.Count);
                inst.GetComponent<LockerRoomPeople>().Last = remainStanding[pos].ViewPos.position;
                inst.GetComponent<LockerRoomPeople>().IsChair = false;
                remainStanding.RemoveAt(pos);
            }
            else
            {
                var pos = UnityEngine.Random.Range(0, remainChairs.Count);
                inst.GetComponent<LockerRoomPeople>().Last = remainChairs[pos].ViewPos.position;
                inst.GetComponent<LockerRoomPeople>().IsChair = true;
                remainChairs.RemoveAt(pos);
            }
        }

        // Reserve i sits at CandSit[i] and later moves to CandEnds[i], so both lists need at least
        // as many entries as there are reserves.
        var cands = new List<GameObject>();
        for(var i = 0; i < reserve.Count; i++)
        {
            var inst = Create(PlayerPrefab, I18n.Info.Table.Get(reserve[i].Name), false, reserve[i].Look);
            inst.transform.position = CandSit[i].position;
            inst.GetComponent<LockerRoomPlayer>().ID = reserve[i].ID;
            inst.GetComponent<SpriteRenderer>().flipX = true;
            inst.GetComponent<Animator>().SetBool("Sit", true);
            inst.GetComponent<LockerRoomPeople>().Last = CandEnds[i].ViewPos.position;
            inst.GetComponent<LockerRoomPeople>().IsCand = true;
            cands.Add(inst);
        }

        // The coach is spawned last, so after this routine it is the final entry in Players, which
        // AfterSelectRoutine relies on.
        var coach = Create(CoachPrefab, Store.Global.Get<TodayData>(0).CoachName, true, new AthleteLooks { Hair = 1 });
        coach.SetActive(false);
        coach.transform.position = Start.transform.position;
        coach.GetComponent<LockerRoomPeople>().Last = Coach.ViewPos.position;

        // Entry order: wait one second, open the door, wait one more, then walk the coach along
        // Path to the coach spot, facing unflipped on arrival.
        yield return new WaitForSeconds(1f);
        Door.SetBool("Open", true);
        yield return new WaitForSeconds(1f);
        coach.SetActive(true);
        Move(coach, Coach.ViewPos, true, () =>
        {
            coach.GetComponent<SpriteRenderer>().flipX = false;
        });

        yield return new WaitForSeconds(0.2f);

        // Matched athletes enter one every 0.2 seconds along Path to the spot stored in Last,
        // turning on arrival, with chair takers also sitting down.
        for (var i = 0; i < matched.Count; i++)
        {
            var player = players[i];
            player.SetActive(true);

            if (!player.GetComponent<LockerRoomPeople>().IsChair)
            {
                var pos = UnityEngine.Random.Range(0, remainStanding.Count);
                Move(player, () =>
                {
                    player.GetComponent<SpriteRenderer>().flipX = true;
                });
            }
            else
            {
                var pos = UnityEngine.Random.Range(0, remainChairs.Count);
                Move(player, () =>
                {
                    player.GetComponent<SpriteRenderer>().flipX = true;
                    player.GetComponent<Animator>().SetBool("Sit", true);
                });
            }

            yield return new WaitForSeconds(0.2f);
        }

        yield return new WaitForSeconds(0.4f);

        // Reserves stand up and walk straight to their end spots without following Path.
        for (var i = 0; i < cands.Count; i++)
        {
            cands[i].GetComponent<Animator>().SetBool("Sit", false);
            Move(cands[i], CandEnds[i].ViewPos, false);
        }

        // Waits until no spawned person is still moving before the final half-second pause.
        while (Players.Any(a => a.GetComponent<LockerRoomPeople>() && a.GetComponent<LockerRoomPeople>().IsInMove))
            yield return null;

        yield return new WaitForSeconds(0.5f);
    }

    /// <summary>
    /// Builds the exit route: a detour through ReturnPath when the person is to its right, then
    /// Path in reverse, then Start, and the person is hidden on arrival.
    /// </summary>
    private IEnumerator ReturnMove(GameObject obj)
    {
        var path = new List<Vector2Int>();
        if (obj.transform.position.x > ReturnPath.position.x)
            path.Add(new Vector2Int
            {
                x = (int)ReturnPath.position.x,
                y = (int)ReturnPath.position.y
            });
        foreach (var p in Path.Reverse<Transform>())
            path.Add(new Vector2Int
            {
                x = (int)p.position.x,
                y = (int)p.position.y
            });
        path.Add(new Vector2Int
        {
            x = (int)Start.position.x,
            y = (int)Start.position.y
        });

        // The movement coroutine is started here and also returned, and callers in this class do
        // not wait on it.
        var c = obj.GetComponent<LockerRoomPeople>().Move(path, () =>
        {
            obj.SetActive(false);
        });
        StartCoroutine(c);
        return c;
    }

    /// <summary>
    /// Walks along Path and ends at the spot stored earlier in LockerRoomPeople.Last, floored to
    /// whole units.
    /// </summary>
    private IEnumerator Move(GameObject obj, LockerRoomPeople.AfterMove callback = null)
    {
        var path = new List<Vector2Int>();
        foreach(var p in Path)
        {
            path.Add(new Vector2Int
            {
                x = (int)p.position.x,
                y = (int)p.position.y,
            });
        }
        path.Add(Vector2Int.FloorToInt(obj.GetComponent<LockerRoomPeople>().Last));

        var c = obj.GetComponent<LockerRoomPeople>().Move(path, callback);
        StartCoroutine(c);
        return c;
    }

    /// <summary>
    /// Like the overload above but ends at an explicit goal, and withPath false goes straight
    /// there; coordinates are cast to int, which truncates toward zero.
    /// </summary>
    private IEnumerator Move(GameObject obj, Transform goal, bool withPath = true, LockerRoomPeople.AfterMove callback = null)
    {
        var path = new List<Vector2Int>();
        if(withPath) foreach (var p in Path)
        {
            path.Add(new Vector2Int
            {
                x = (int)p.position.x,
                y = (int)p.position.y,
            });
        }
        path.Add(new Vector2Int
        {
            x = (int)goal.position.x,
            y = (int)goal.position.y,
        });

        var c = obj.GetComponent<LockerRoomPeople>().Move(path, callback);
        StartCoroutine(c);
        return c;
    }

    /// <summary>
    /// Parents with worldPositionStays false, runs the hair and people setup when those components
    /// are present, and registers the object in Players so cleanup and the movement waits include
    /// it.
    /// </summary>
    GameObject Create(GameObject prefab, string name, bool isCoach, AthleteLooks look)
    {
        var inst = Instantiate(prefab);
        inst.transform.SetParent(transform, false);
        if (inst.GetComponent<HairMover>()) 
            inst.GetComponent<HairMover>().Init(look);
        if (inst.GetComponent<LockerRoomPeople>()) 
            inst.GetComponent<LockerRoomPeople>().Init(name, isCoach);
        Players.Add(inst);
        return inst;
    }

    /// <summary>
    /// Shows the coach's line, holds it for 0.3 seconds, hides it, then pauses another 0.3 seconds
    /// before the next action.
    /// </summary>
    public IEnumerator CoachSay(string txt)
    {
        yield return Coach.Chat.Run(txt, 0.6f, false);
        yield return new WaitForSeconds(0.3f);
        Coach.Chat.Stop();
        yield return new WaitForSeconds(0.3f);
    }

    /// <summary>
    /// Halts any running scene coroutine, then sends out the last spawned object, which is the
    /// coach after RunRoutine.
    /// </summary>
    public IEnumerator AfterSelectRoutine(int count)
    {
        StopAllCoroutines();

        var t = Players[Players.Count - 1];
        ReturnMove(t);
        yield return new WaitForSeconds(0.2f);

        // The leavers are the first count first-team athletes of the team stored in slot 0, each
        // stood up and sent out 0.2 seconds apart; a match must exist in Players for each.
        var teams   = Store.Global.Get<TeamInfo>(0).Athletes.Where(a => a.Belong == AthleteBelong.FirstTeam);
        var matched = teams.Take(count).ToList();
        foreach (var mo in matched)
        {
            var m = Players.Find(o => o.GetComponent<LockerRoomPlayer>() && o.GetComponent<LockerRoomPlayer>().ID == mo.ID);
            m.GetComponent<Animator>().SetBool("Sit", false);
            ReturnMove(m);
            yield return new WaitForSeconds(0.2f);
        }

        // The door closes only after everyone has stopped moving, followed by one more second
        // before the routine ends.
        while (Players.Any(a => a.GetComponent<LockerRoomPeople>() && a.GetComponent<LockerRoomPeople>().IsInMove))
            yield return null;
        yield return new WaitForSeconds(0.5f);
        Door.SetBool("Open", false);

        yield return new WaitForSeconds(1f);
    }
}
