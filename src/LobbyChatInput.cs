/*
 * Return focuses the chat field. Ending an edit sends non-empty text as lobby chat, and IsEndEdit
 * skips the next frame so the same Return press is not handled twice.
 */
using UnityEngine;

public class LobbyChatInput : MonoBehaviour
{
  private bool IsEndEdit = false;
  
  private void Update()
  {
    if (IsEndEdit)
    {
      IsEndEdit = false;
      return;
    }
    
    if (Input.GetKeyDown(KeyCode.Return))
    {
      InputHandler.Focused = gameObject;
      GetComponent<ConsoleInputField>().ActivateInputField();
    }
  }

  public void OnEndEdit()
  {
    IsEndEdit = true;
    string text = GetComponent<ConsoleInputField>().text;
    if (text == "")
    {
      GetComponent<ConsoleInputField>().DeactivateInputField();
      return;
    }

    GetComponent<ConsoleInputField>().text = "";
    NetworkHandler.Instance.NowLobby.SendChatString(text);
    GetComponent<ConsoleInputField>().ActivateInputField();
  }
}
