/*
 * Shows the in-game league chat and sends typed lines to the server. Update renders only the
 * messages in MultiLeagueHandler.Instance.Chat that have not been shown yet, tracked by LastIndex.
 * It then scrolls to the bottom after layout. OnEndEdit and Update share the IsEndEdit flag so
 * that the Return press that ends an edit is not also taken as a request to reopen the field.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;


public class LeagueChat : MonoBehaviour
{
    public GameObject ChatPrefab;
    public ConsoleInputField ChatInput;
    public Transform ChatTransform;

    /// <summary>
    /// Index of the next chat message to render.
    /// </summary>
    private int LastIndex;
    private bool IsEndEdit;

    private void Start()
    {
        // Outside a game the chat object removes itself.
        if (!NetworkHandler.Instance.State.IsInGame())
        {
            Destroy(gameObject);
            return;
        }
    }

    public void OnEndEdit()
    {
        IsEndEdit = true;
        if (ChatInput.text == "")
        {
            // Submitting empty text closes the input instead of sending.
            ChatInput.DeactivateInputField();
        }
        else
        {
            NetworkHandler.Instance.SendToServer(new ChatPacket()
            {
                Text = ChatInput.text,
            });
            ChatInput.text = "";
            // After sending, the field is cleared and reactivated so the player can keep typing.
            ChatInput.ActivateInputField();
        }
    }
    private void Update()
    {
        // Rendering starts no earlier than the last 30 messages. For example, with 100 messages
        // and LastIndex 0, it starts at 70.
        LastIndex = Mathf.Max(MultiLeagueHandler.Instance.Chat.Count - 30, LastIndex);
        bool anyNewMessages = false;
        while (LastIndex < MultiLeagueHandler.Instance.Chat.Count)
        {
            var data = MultiLeagueHandler.Instance.Chat[LastIndex];
            // The sender's display name comes from the TeamInfo stored under the message's
            // PlayerIndex.
            var name = Store.Global.Get<TeamInfo>(data.PlayerIndex).SteamName;
            GameObject obj = Instantiate(ChatPrefab);
            obj.GetComponent<Text>().text = name + ": " + data.Text;
            obj.GetComponent<LobbyChat>().InitSize();
            if (data.PlayerIndex == NetworkHandler.PlayerIndex)
            {
                obj.GetComponent<LobbyChat>().SetMyChatColor();
            }
            else
            {
                obj.GetComponent<LobbyChat>().SetOtherChatColor();
            }
            obj.transform.SetParent(ChatTransform, false);
            LastIndex++;
            anyNewMessages = true;
        }
        if (anyNewMessages)
        {
            StartCoroutine(RunScrollRectRoutine());
        }

        // The frame that ended an edit skips the Return check. Otherwise the same key press would
        // reopen the field that OnEndEdit just closed.
        if (IsEndEdit)
        {
            IsEndEdit = false;
            return;
        }

        if (Input.GetKeyDown(KeyCode.Return))
        {
            InputHandler.Focused = gameObject;
            ChatInput.ActivateInputField();
        }
    }

    private IEnumerator RunScrollRectRoutine()
    {
        // Waits for end of frame so the new rows are laid out before the scroll is pinned to the
        // bottom (normalized position 0).
        yield return new WaitForEndOfFrame();
        ChatTransform.GetComponentInParent<ScrollRect>().verticalNormalizedPosition = 0;
    }
}
