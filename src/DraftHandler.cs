/*
 * Runs a networked two-team athlete draft: each side builds an ordered pick list, while the server
 * holds the authoritative lists, counts down, settles clashes and broadcasts the result. Buttons
 * send init, rollback and ready packets, and the static handlers at the end pass incoming packets
 * on through the static Instance set in Start. Server-side handlers edit BlueSelect and RedSelect,
 * then send player 1 its own list plus only the opponent's pick count, which UpdateSelectState
 * copies in. When the timer ends or both sides are ready, RunWaitRoutine completes and splits the
 * picks, and OnResult stores them and plays the reveal before loading the match scene.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using System.Linq;
using Ver2;

public class DraftHandler : MonoBehaviour
{
  // TeamLogo 연결
  public TeamLogoConfig LogoConfig;

  public GameObject Block;

  public I18nLabel TimeLabel;

  /// <summary>
  /// Set in Start so the static packet handlers can reach the scene's handler; every handler except
  /// OnDraftStart dereferences it without a check.
  /// </summary>
  private static DraftHandler Instance;

  /// <summary>
  /// Draft countdown length in seconds; it is shown on the label at start and counted down once per
  /// second by the server.
  /// </summary>
  private const int TotalTime = 120;

  // 선수단
  private List<int> BlueSelect = new List<int>();
  /// <summary>
  /// This list and BlueSelect above are ordered pick lists, where the index is the pick order and
  /// the slot the athlete fills; on a client the opponent's list holds only -1 placeholders, so
  /// only its count matters.
  /// </summary>
  private List<int> RedSelect = new List<int>();

  public Text MySteamID;
  public Image MyTeamSymbol;
  public Text MyTeamName;

  public Text EnemySteamID;
  public Image EnemyTeamSymbol;
  public Text EnemyTeamName;

  public GameObject SelectSlotPrefab;
  public GameObject SlotPrefab;
  public Transform SelectContainer;
  public Transform EnemyContainer;
  public Transform MyContainer;

  public GameObject ReadyButton;
  public GameObject InitButton;
  public GameObject RollbackButton;
  public GameObject MyReadyDone;
  public GameObject EnemyReadyDone;

  /// <summary>
  /// SelectSlot holds one card per athlete, while MySlot and EnemySlot hold one card per round;
  /// MySlot.Count is the pick limit used by every check and loop below.
  /// </summary>
  public List<GameObject> SelectSlot;
  public List<GameObject> MySlot;
  public List<GameObject> EnemySlot;

  /// <summary>
  /// The ready flags are set by OnDraftReady, only once a side's list is full; they block further
  /// edits and end the countdown early when both are true.
  /// </summary>
  public bool IsBlueReady = false;
  public bool IsRedReady = false;

  public void Start()
  {
    Instance = this;
    // Shows the full time before the first remaining-time packet arrives.
    TimeLabel.SetBuildParam(new Dictionary<string, string> { { "time", $"{TotalTime}" } });

    // Only the server runs the draft loop; clients just react to packets.
    if (NetworkHandler.Instance.State == NetworkConnectState.Server)
    {
      StartCoroutine(RunWaitRoutine());
    }
  }

  public void InitSelect()
  {
    NetworkHandler.Instance.SendToServer(new DraftInitPacket());
  }

  public void RollbackSelect()
  {
    NetworkHandler.Instance.SendToServer(new DraftRollbackPacket());
  }

  public void Ready()
  {
    NetworkHandler.Instance.SendToServer(new DraftReadyPacket());
  }

  /// <summary>
  /// Draws an index in [0, athlete count) and redraws while it is already in the list, so the
  /// result never repeats one of this side's picks, though it can match the other side's. Example:
  /// with count 10 and selected [3], a draw of 3 is retried until another value comes up.
  /// </summary>
  private int RandomSelect(List<int> selected)
  {
    int count = Store.Global.Count<Athlete>();
    int id = Random.Range(0, count);
    while (selected.Contains(id))
    {
      id = Random.Range(0, count);
    }
    return id;
  }

  /* Server Only */
  IEnumerator RunWaitRoutine()
  {
    // Polls every frame until player 1's user data reports the draft scene, so the start packet
    // goes out only after player 1 is in this scene.
    while (NetworkHandler.Instance.SocketManager.GetUserData(1, "NowScene") != "SingleMatchDraftScene")
    {
      yield return null;
    }

    var match = Store.Global.Get<MatchSchedule>(0);

    // Sends clients the names and logos; OnDraftStart builds the UI from this and hides the Block
    // overlay.
    NetworkHandler.Instance.BroadcastToClient(new DraftStartPacket()
    {
      BlueSteamID = Store.Global.Get<TeamInfo>(0).SteamName,
      BlueTeamName = match.BlueTeam.Name,
      BlueTeamLogo = match.BlueTeam.CustomLogo,
      RedSteamID = Store.Global.Get<TeamInfo>(1).SteamName,
      RedTeamName = match.RedTeam.Name,
      RedTeamLogo = match.RedTeam.CustomLogo
    }, true);

    int remainTime = TotalTime;
    // Broadcasts the remaining seconds, then waits one second; the loop ends at zero or as soon as
    // both sides are ready. With 120, the last value broadcast is 1.
    while (remainTime > 0 && !(IsBlueReady && IsRedReady))
    {
      NetworkHandler.Instance.BroadcastToClient(new DraftRemainTimePacket() { Time = remainTime }, true);
      yield return new WaitForSeconds(1);
      remainTime--;
    }

    // A side that ran out of time with fewer than MySlot.Count picks gets random fills, so the
    // resolver below can index both lists up to MySlot.Count.
    while (BlueSelect.Count < MySlot.Count)
    {
      BlueSelect.Add(RandomSelect(BlueSelect));
    }
    while (RedSelect.Count < MySlot.Count)
    {
      RedSelect.Add(RandomSelect(RedSelect));
    }

    // Refreshes the server's own view and sends player 1 the completed picks: Selected is the list
    // of the team whose ID is not 0, and EnemySelectCount is the other side's count.
    UpdateSlots();
    NetworkHandler.Instance.SendToPlayer(1, new DraftSelectStatePacket() {
      Selected = match.BlueTeam.ID == 0 ? RedSelect : BlueSelect,
      EnemySelectCount = match.BlueTeam.ID == 0 ? BlueSelect.Count : RedSelect.Count
    });

    List<int> blueResult = new List<int>();
    List<int> redResult = new List<int>();

    // Resolves pick by pick in order. A clash at the same index goes to a coin flip, then each
    // side keeps its pick only if neither result already has it. Example: Blue [3,5] and Red [5,3]
    // give Blue [3] and Red [5] at index 0; at index 1 both picks are already taken, so each side
    // ends one short.
    for (int i = 0; i < MySlot.Count; i++)
    {
      if (BlueSelect[i] == RedSelect[i])
      {        
        if (Random.Range(0.0f, 1.0f) <= 0.5f)
          blueResult.Add(BlueSelect[i]);
        else
          redResult.Add(RedSelect[i]);
      }

      if (!blueResult.Contains(BlueSelect[i]) && !redResult.Contains(BlueSelect[i]))
        blueResult.Add(BlueSelect[i]);
      
      if (!blueResult.Contains(RedSelect[i]) && !redResult.Contains(RedSelect[i]))
        redResult.Add(RedSelect[i]);
    }

    // Fills short sides with unclaimed athlete IDs from 0 to 2*MySlot.Count-1; once one side is
    // full the rest go to the other, otherwise a coin flip decides. Continuing the example with
    // MySlot.Count 2, ID 0 goes to either side at random, and the next unclaimed ID fills
    // whichever side is still short.
    for (int i = 0; i < MySlot.Count * 2; i++)
    {
      if (!blueResult.Contains(i) && !redResult.Contains(i) && (blueResult.Count < MySlot.Count || redResult.Count < MySlot.Count))
      {
        if (blueResult.Count == MySlot.Count)
        {
          redResult.Add(i);
        } else if (redResult.Count == MySlot.Count)
        {
          blueResult.Add(i);
        } else if (Random.Range(0.0f, 1.0f) <= 0.5f)
        {
          blueResult.Add(i);
        } else
        {
          redResult.Add(i);
        }
      }
    }

    // The raw picks travel with the results because the reveal animation replays clashes from the
    // raw lists.
    NetworkHandler.Instance.BroadcastToClient(new DraftResultPacket()
    {
      BlueSelect = BlueSelect,
      RedSelect = RedSelect,
      BlueResult = blueResult,
      RedResult = redResult
    }, true);
  }

  private void InitTeam(string blueSteamID, CustomLogoData blueTeamLogo, string blueTeamName, string redSteamID, CustomLogoData redTeamLogo, string redTeamName)
  {
    // The side whose team ID equals this machine's player index goes in the "My" widgets, and the
    // other side in the "Enemy" widgets.
    if (Store.Global.Get<MatchSchedule>(0).BlueTeam.ID == NetworkHandler.PlayerIndex)
    {
      MySteamID.text = blueSteamID;
      MyTeamSymbol.sprite = blueTeamLogo.Logo;
      MyTeamName.text = blueTeamName;

      EnemySteamID.text = redSteamID;
      EnemyTeamSymbol.sprite = redTeamLogo.Logo;
      EnemyTeamName.text = redTeamName;
    } else
    {
      MySteamID.text = redSteamID;
      MyTeamSymbol.sprite = redTeamLogo.Logo;
      MyTeamName.text = redTeamName;

      EnemySteamID.text = blueSteamID;
      EnemyTeamSymbol.sprite = blueTeamLogo.Logo;
      EnemyTeamName.text = blueTeamName;
    }
  }

  private void InitSlots()
  {
    var match = Store.Global.Get<MatchSchedule>(0);
    // Rounds per side are PlayerCount plus 2 for four players and PlayerCount plus 1 otherwise, so
    // 4 gives 6, 5 gives 6 and 3 gives 4.
    int maxRound = (match.PlayerCount == 4) ? match.PlayerCount + 2 : match.PlayerCount + 1;
    TeamType team = (match.BlueTeam.ID == NetworkHandler.PlayerIndex) ? TeamType.Blue : TeamType.Red;

    // Creates one selectable card per athlete in the store, in store order.
    foreach (var athlete in Store.Global.GetAll<Athlete>())
    {
      GameObject slot = Instantiate(SelectSlotPrefab);
      slot.GetComponent<DraftSelectSlot>().Init(athlete, team);
      slot.transform.SetParent(SelectContainer, false);
      SelectSlot.Add(slot);
    }

    // Own slots start as numbered order placeholders; enemy slots start as hidden question cards
    // with the viewer turned off.
    for (int i = 0; i < maxRound; i++)
    {
      GameObject mySlot = Instantiate(SlotPrefab);
      mySlot.GetComponent<DraftSlot>().InitOrder(team, i);
      mySlot.transform.SetParent(MyContainer, false);
      MySlot.Add(mySlot);

      GameObject enemySlot = Instantiate(SlotPrefab);
      enemySlot.GetComponent<DraftSlot>().InitQuestion(team.Enemy(), false);
      enemySlot.GetComponent<DraftSlot>().UseViewer = false;
      enemySlot.transform.SetParent(EnemyContainer, false);
      EnemySlot.Add(enemySlot);
    }
  }

  private void UpdateSlots()
  {
    var match = Store.Global.Get<MatchSchedule>(0);
    TeamType team = (match.BlueTeam.ID == NetworkHandler.PlayerIndex) ? TeamType.Blue : TeamType.Red;

    List<int> mySelect = (team == TeamType.Blue) ? BlueSelect : RedSelect;
    List<int> enemySelect = (team == TeamType.Blue) ? RedSelect : BlueSelect;
    
    foreach (var slot in SelectSlot)
    {
      // FindIndex yields each athlete's pick order in this side's list, or -1 when it is not
      // picked, and UpdateBG receives that value.
      int index = mySelect.FindIndex(idx => idx == slot.GetComponent<DraftSelectSlot>().ID);
      slot.GetComponent<DraftSelectSlot>().UpdateBG(team, index);
    }

    for (int i = 0; i < MySlot.Count; i++)
    {
      GameObject slot = MySlot[i];

      // Filled positions show the athlete and the rest fall back to the order placeholder, so a
      // rollback or init redraws removed picks as empty.
      if (i < mySelect.Count)
      {       
        slot.GetComponent<DraftSlot>().InitAthlete(team, mySelect[i]);
      } else
      {
        slot.GetComponent<DraftSlot>().InitOrder(team, i);
      }
    }

    // Enemy slots learn only whether a position is filled, never which athlete, matching the -1
    // placeholders on clients.
    for (int i = 0; i < EnemySlot.Count; i++)
    {
      EnemySlot[i].GetComponent<DraftSlot>().InitQuestion(team.Enemy(), i < enemySelect.Count);
    }
  }

  /* Packet Handler */
  private void OnDraftSelect(int teamID, int athleteID)
  {
    var match = Store.Global.Get<MatchSchedule>(0);
    // The sender's side is found by comparing its player index with the blue team ID; ready is
    // read once, before any change.
    bool ready = (match.BlueTeam.ID == teamID) ? IsBlueReady : IsRedReady;
    var select = (match.BlueTeam.ID == teamID) ? BlueSelect : RedSelect;

    // Rejects IDs outside the athlete range, repeats, picks beyond a full list, and edits after
    // the side declared ready.
    if (athleteID < 0 || athleteID >= Store.Global.Count<Athlete>())
      return;

    if ((select.Contains(athleteID) || select.Count == MySlot.Count) || ready)
      return;

    select.Add(athleteID);

    UpdateSlots();
    // The same message as in RunWaitRoutine: player 1 gets its own list and the opponent's count.
    NetworkHandler.Instance.SendToPlayer(1, new DraftSelectStatePacket()
    {
      Selected = match.BlueTeam.ID == 0 ? RedSelect : BlueSelect,
      EnemySelectCount = match.BlueTeam.ID == 0 ? BlueSelect.Count : RedSelect.Count
    });
  }

  private void UpdateSelectState(List<int> select, int enemySelectCount)
  {
    var match = Store.Global.Get<MatchSchedule>(0);
    int teamID = (match.BlueTeam.ID == NetworkHandler.PlayerIndex) ? 0 : 1;

    List<int> mySelect = (teamID == 0) ? BlueSelect : RedSelect;
    List<int> enemySelect = (teamID == 0) ? RedSelect : BlueSelect;
    // The client rebuilds both lists from scratch, so each packet fully replaces the previous
    // state.
    mySelect.Clear();
    enemySelect.Clear();

    for(int i = 0; i < select.Count; i++)
    {
      mySelect.Add(select[i]);
    }

    // Opponent picks arrive only as a count, so -1 entries pad the list to that length for
    // UpdateSlots.
    for (int i = 0; i < enemySelectCount; i++)
    {
      enemySelect.Add(-1);
    }

    UpdateSlots();
  }

  private void OnDraftRollback(int teamID)
  {
    var match = Store.Global.Get<MatchSchedule>(0);
    bool ready = (match.BlueTeam.ID == teamID) ? IsBlueReady : IsRedReady;
    var select = (match.BlueTeam.ID == teamID) ? BlueSelect : RedSelect;

    // Undo removes only the latest pick; empty lists and ready sides are left unchanged.
    if (select.Count == 0 || ready)
      return;

    select.RemoveAt(select.Count - 1);

    UpdateSlots();
    NetworkHandler.Instance.SendToPlayer(1, new DraftSelectStatePacket()
    {
      Selected = match.BlueTeam.ID == 0 ? RedSelect : BlueSelect,
      EnemySelectCount = match.BlueTeam.ID == 0 ? BlueSelect.Count : RedSelect.Count
    });
  }

  private void OnDraftInit(int teamID)
  {
    var match = Store.Global.Get<MatchSchedule>(0);
    bool ready = (match.BlueTeam.ID == teamID) ? IsBlueReady : IsRedReady;
    var select = (match.BlueTeam.ID == teamID) ? BlueSelect : RedSelect;

    // A ready side keeps its list; otherwise the whole list is cleared at once.
    if (ready)
      return;

    select.Clear();
    UpdateSlots();
    NetworkHandler.Instance.SendToPlayer(1, new DraftSelectStatePacket()
    {
      Selected = match.BlueTeam.ID == 0 ? RedSelect : BlueSelect,
      EnemySelectCount = match.BlueTeam.ID == 0 ? BlueSelect.Count : RedSelect.Count
    });
  }

  private void OnDraftReady(int teamID)
  {
    var match = Store.Global.Get<MatchSchedule>(0);

    if (match.BlueTeam.ID == teamID)
    {
      // A side becomes ready only with a full list, and an early request returns without
      // broadcasting anything. Nothing here sets a flag back to false.
      if (BlueSelect.Count != MySlot.Count)
        return;

      IsBlueReady = true;
    } 

    if (match.RedTeam.ID == teamID)
    {
      if (RedSelect.Count != MySlot.Count) 
        return;

      IsRedReady = true;
    }

    // Both flags are sent every time, so a client can apply the same packet repeatedly with the
    // same outcome.
    NetworkHandler.Instance.BroadcastToClient(new DraftReadyStatePacket() {
      BlueReady = IsBlueReady,
      RedReady = IsRedReady
    }, true);
  }

  // ReadyState Only
  private void OnDraftReadyState(bool blueReady, bool redReady)
  {
    var match = Store.Global.Get<MatchSchedule>(0);

    // Each ready flag is matched against this machine's player index: the own side hides the edit
    // buttons and shows the done marker, and the other side only shows the enemy marker.
    if (blueReady)
    {
      if (match.BlueTeam.ID == NetworkHandler.PlayerIndex)
      {
        MyReadyDone.SetActive(true);
        InitButton.SetActive(false);
        ReadyButton.SetActive(false);
        RollbackButton.SetActive(false);
      } else
      {
        EnemyReadyDone.SetActive(true);
      }
    }

    if (redReady)
    {
      if (match.RedTeam.ID == NetworkHandler.PlayerIndex)
      {
        MyReadyDone.SetActive(true);
        InitButton.SetActive(false);
        ReadyButton.SetActive(false);
        RollbackButton.SetActive(false);
      }
      else
      {
        EnemyReadyDone.SetActive(true);
      }
    }
  }

  /* Result Handler */
  public void OnResult(DraftResultPacket packet)
  {
    var match = Store.Global.Get<MatchSchedule>(0);
    var blue = match.BlueTeam;
    var red = match.RedTeam;
    // Athletes are attached to the match teams and marked FirstTeam before the reveal starts, so
    // the stored rosters do not wait for the animation.
    foreach (var id in packet.BlueResult)
    {
      blue.AddAthlete(Store.Global.Get<Athlete>(id));
      Store.Global.Get<Athlete>(id).ChangeBelong(AthleteBelong.FirstTeam);
    }
    foreach (var id in packet.RedResult)
    {
      red.AddAthlete(Store.Global.Get<Athlete>(id));
      Store.Global.Get<Athlete>(id).ChangeBelong(AthleteBelong.FirstTeam);
    }

    // Hides the timer because the countdown is over.
    TimeLabel.gameObject.SetActive(false);
    StartCoroutine(DraftResultRoutine(packet));
  }

  IEnumerator DraftResultRoutine(DraftResultPacket packet)
  {
    var match = Store.Global.Get<MatchSchedule>(0);
    TeamType team = (match.BlueTeam.ID == NetworkHandler.PlayerIndex) ? TeamType.Blue : TeamType.Red;

    // Reveal timing runs one second, then every card flips; one more second, then non-clash picks
    // open; three seconds, then ties resolve one per second; finally the fill-step athletes are
    // placed one per second.
    yield return new WaitForSeconds(1.0f);

    foreach (var bg in MySlot)
    {
      bg.GetComponent<DraftSlot>().RunFlip();
    }
    foreach (var bg in EnemySlot)
    {
      bg.GetComponent<DraftSlot>().RunEnemyFlip();
    }
    foreach (var slot in SelectSlot)
    {
      slot.GetComponent<DraftSelectSlot>().RunFlip();
    }

    yield return new WaitForSeconds(1.0f);

    List<int> tie = new List<int>();
    // A clash at the same index is shown as a tie now and decided after the pause. Other picks
    // open unless the other side chose the same athlete at an earlier index, mirroring the
    // resolver, where the earlier index claims the athlete first.
    for (int i = 0; i < packet.BlueSelect.Count; i++)
    {
      if (packet.BlueSelect[i] == packet.RedSelect[i])
      {
        tie.Add(packet.BlueSelect[i]);
        SelectSlot.Find(s => s.GetComponent<DraftSelectSlot>().ID == packet.BlueSelect[i]).GetComponent<DraftSelectSlot>().RunTie();
      } else
      {
        if (!packet.RedSelect.Take(i).Contains(packet.BlueSelect[i]))
        {
          SelectSlot.Find(s => s.GetComponent<DraftSelectSlot>().ID == packet.BlueSelect[i]).GetComponent<DraftSelectSlot>().RunOpen(TeamType.Blue, i);
          if (team == TeamType.Blue)
          {
            MySlot[i].GetComponent<DraftSlot>().RunOpen(packet.BlueSelect[i]);
          } else
          {
            EnemySlot[i].GetComponent<DraftSlot>().RunOpen(packet.BlueSelect[i]);
          }
        }

        if (!packet.BlueSelect.Take(i).Contains(packet.RedSelect[i]))
        {
          SelectSlot.Find(s => s.GetComponent<DraftSelectSlot>().ID == packet.RedSelect[i]).GetComponent<DraftSelectSlot>().RunOpen(TeamType.Red, i);
          if (team == TeamType.Red)
          {
            MySlot[i].GetComponent<DraftSlot>().RunOpen((packet.RedSelect[i]));
          } else
          {
            EnemySlot[i].GetComponent<DraftSlot>().RunOpen(packet.RedSelect[i]);
          }
        }
      }
    }
    // Athletes that no side picked are dimmed before the pause.
    foreach (var slot in SelectSlot)
    {
      var id = slot.GetComponent<DraftSelectSlot>().ID;
      if (!packet.BlueSelect.Contains(id) && !packet.RedSelect.Contains(id))
      {
        slot.GetComponent<DraftSelectSlot>().RunNotSelect();
      }
    }

    yield return new WaitForSeconds(3);

    // Each tie's winner is read from the results, and the card opens at the index where that side
    // picked it.
    foreach (var _tie in tie)
    {
      var slot = SelectSlot.Find(s => s.GetComponent<DraftSelectSlot>().ID == _tie);

      if (packet.BlueResult.Contains(_tie))
      {
        int index = packet.BlueSelect.FindIndex(idx => idx == _tie);
        slot.GetComponent<DraftSelectSlot>().RunOpen(TeamType.Blue, index);
        if (team == TeamType.Blue)
        {
          MySlot[index].GetComponent<DraftSlot>().RunOpen(_tie);
        } else
        {
          EnemySlot[index].GetComponent<DraftSlot>().RunOpen(_tie);
        }
      } else
      {
        int index = packet.RedSelect.FindIndex(idx => idx == _tie);
        slot.GetComponent<DraftSelectSlot>().RunOpen(TeamType.Red, index);
        if (team == TeamType.Red)
        {
          MySlot[index].GetComponent<DraftSlot>().RunOpen(_tie);
        }
        else
        {
          EnemySlot[index].GetComponent<DraftSlot>().RunOpen(_tie);
        }
      }

      yield return new WaitForSeconds(1.0f);
    }

    foreach(var slot in SelectSlot)
    {
      var _id = slot.GetComponent<DraftSelectSlot>().ID;

      // For athletes neither side picked, one in BlueResult goes to the first still-closed blue
      // slot and any other to the first still-closed red slot, one per second.
      if (!packet.BlueSelect.Contains(_id) && !packet.RedSelect.Contains(_id))
      {
        if (packet.BlueResult.Contains(_id))
        {
          var ss = (team == TeamType.Blue) ? MySlot : EnemySlot;
          int index = ss.FindIndex(s => !s.GetComponent<DraftSlot>().IsOpen);
          slot.GetComponent<AthleteBrief>().InitExpSlots(Store.Global.Get<Athlete>(_id), TeamType.Blue);
          slot.GetComponent<DraftSelectSlot>().UpdateBG(TeamType.Blue, index);
          ss[index].GetComponent<DraftSlot>().RunOpen(_id);
        } else
        {
          var ss = (team == TeamType.Red) ? MySlot : EnemySlot;
          int index = ss.FindIndex(s => !s.GetComponent<DraftSlot>().IsOpen);
          slot.GetComponent<AthleteBrief>().InitExpSlots(Store.Global.Get<Athlete>(_id), TeamType.Red);
          slot.GetComponent<DraftSelectSlot>().UpdateBG(TeamType.Red, index);
          ss[index].GetComponent<DraftSlot>().RunOpen(_id);
        }
        yield return new WaitForSeconds(1.0f);
      }
    }

    // Player 1 is told to switch to the match scene while this machine loads it.
    NetworkHandler.Instance.SendToPlayer(1, new ChangeScenePacket() { SceneName = "MatchScene" });
    SceneManager.LoadScene("MatchScene");
  }

  #region Handler

  [SubscribePacket]
  public static void OnDraftReadyState(DraftReadyStatePacket packet)
  {
    // Each static entry point passes its packet to the scene's handler through Instance.
    DraftHandler.Instance.OnDraftReadyState(packet.BlueReady, packet.RedReady);
  }

  [SubscribePacket]
  public static void OnDraftSelectState(DraftSelectStatePacket packet)
  {
    DraftHandler.Instance.UpdateSelectState(packet.Selected, packet.EnemySelectCount);
  }

  [SubscribePacket]
  public static void OnDraftReady(DraftReadyPacket packet)
  {
    // The sender's player index identifies the team, as it does for select, rollback and init.
    DraftHandler.Instance.OnDraftReady(packet.PlayerIndex);
  }

  [SubscribePacket]
  public static void OnDraftStart(DraftStartPacket packet)
  {
    // A start packet is ignored when Instance is not set.
    if (!DraftHandler.Instance) return;

    DraftHandler.Instance.InitTeam(
      packet.BlueSteamID,
      packet.BlueTeamLogo,
      packet.BlueTeamName,
      packet.RedSteamID,
      packet.RedTeamLogo,
      packet.RedTeamName);
    // Slots are built after the names are set, and then the Block overlay is hidden.
    DraftHandler.Instance.InitSlots();
    DraftHandler.Instance.Block.SetActive(false);
  }

  [SubscribePacket]
  public static void OnRemainTime(DraftRemainTimePacket packet)
  {
    DraftHandler.Instance.TimeLabel.SetBuildParam(new Dictionary<string, string> { { "time", $"{packet.Time}" } });
  }

  [SubscribePacket]
  public static void OnDraftSelect(DraftSelectPacket packet)
  {
    DraftHandler.Instance.OnDraftSelect(packet.PlayerIndex, packet.AthleteID);
  }

  [SubscribePacket]
  public static void OnDraftRollback(DraftRollbackPacket packet)
  {
    DraftHandler.Instance.OnDraftRollback(packet.PlayerIndex);
  }

  [SubscribePacket]
  public static void OnDraftInit(DraftInitPacket packet)
  {
    DraftHandler.Instance.OnDraftInit(packet.PlayerIndex);
  }

  [SubscribePacket]
  public static void OnDraftResult(DraftResultPacket packet)
  {
    DraftHandler.Instance.OnResult(packet);
  }

  #endregion
}
