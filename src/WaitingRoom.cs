/*
 * Spawns one coach and one name tag for each player index in MultiLeagueHandler's Waiting list,
 * and puts chat bubbles over the matching coach. Instance is set in Awake, which lets the static
 * packet handler reach the room. Waiter maps each player index to the coach spawned for it.
 */
using System.Collections.Generic;
using Syvovan.UI;
using UnityEngine;
using UnityEngine.UI;

public class WaitingRoom : MonoBehaviour
{
    public GameObject OtherPrefab;
    public GameObject MyPrefab;
    public GameObject NamePrefab;
    public GameObject ChatPrefab;
    public Transform Room;
    public Transform Canvas;
    public Transform ChatCanvas;

    /// <summary>
    /// Entries are only ever added, so a player whose Waiting entry disappears keeps their coach.
    /// </summary>
    Dictionary<int, GameObject> Waiter = new Dictionary<int, GameObject>();

    static WaitingRoom Instance;

    void Awake()
    {
        Instance = this;
    }

    void Update()
    {
        foreach (Waiting w in MultiLeagueHandler.Instance.Waitings)
        {
            if (!Waiter.ContainsKey(w.PlayerIndex))
            {
                // The local player gets MyPrefab and everyone else gets OtherPrefab, and the null
                // check below covers prefabs without WaitingCoachOther.
                GameObject coach = Instantiate(w.PlayerIndex == NetworkHandler.PlayerIndex ? MyPrefab : OtherPrefab);
                coach.transform.SetParent(Room, false);
                coach.GetComponent<CoachHairMover>().Team = w.PlayerIndex;
                WaitingCoachOther other = coach.GetComponent<WaitingCoachOther>();
                if (other != null)
                {
                    other.Index = w.PlayerIndex;
                }
                // The starting position comes from the Waiting entry; after that, the coach
                // scripts move the coach.
                coach.transform.localPosition = w.Pos;
                Waiter.Add(w.PlayerIndex, coach);

                GameObject nameTip = Instantiate(NamePrefab);
                nameTip.transform.SetParent(Canvas, false);
                nameTip.GetComponent<WaitingRoomName>().Init(coach.transform, w.PlayerIndex);
            }
        }
    }

    [SubscribePacket]
    public static void OnChatPacket(ChatResponsePacket packet)
    {
        // Chat that arrives before any room exists is dropped.
        if (!Instance)
        {
            return;
        }

        // Chat from a player who has no spawned coach is dropped, not queued.
        if (!Instance.Waiter.ContainsKey(packet.Data.PlayerIndex))
        {
            return;
        }

        GameObject chat = Instantiate(Instance.ChatPrefab);
        Transform coach = Instance.Waiter[packet.Data.PlayerIndex].transform;
        chat.GetComponent<RectTransform>().SetParent(Instance.ChatCanvas, false);
        chat.GetComponent<WaitingChatBubble>().Init(coach, packet.Data.Text);
    }
}
