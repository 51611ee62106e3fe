/*
 * Reveals localized dialogue pages one character at a time and can end with choice buttons. Awake
 * stores the single Chat that every static member uses. View resets pageIndex and viewIndex, shows
 * the Viewer and starts Play, which steps viewIndex every 1/PlaySpeed seconds. Button A calls
 * Skip, which jumps ahead a line or, at the end, opens the choices or closes the viewer.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;

public class WaitForChatPlayEnd : CustomYieldInstruction {
    /// <summary>
    /// Stops waiting once the last character is shown, the choices open or the chat closes.
    /// </summary>
    public override bool keepWaiting { get { return Chat.IsRunning; } }
}

public class WaitForChatEnd : CustomYieldInstruction {
    /// <summary>
    /// Keeps waiting through the choice stage until isPlaying is cleared.
    /// </summary>
    public override bool keepWaiting { get { return Chat.IsPlaying; } }
}

public class ChoiceInfo {
    public delegate void OnChoice();

    public string Name;
    public OnChoice Callback;
}

public class MessageInfo {
    public string Title;
    public string[] Messages;
    public bool IsBigChoice;
    public ChoiceInfo[] Choices;
}

public class Chat : MonoBehaviour {
    static Chat instance;

    public InputHandler Input;

    public float PlaySpeed;
    public int TextPerLine;

    /// <summary>
    /// viewIndex is the index of the last revealed character in the page that pageIndex selects.
    /// </summary>
    int pageIndex;
    int viewIndex;

    bool isPlaying;
    bool isChocing;

    public GameObject Viewer;

    MessageInfo Info;

    /// <summary>
    /// State is cleared and the viewer hidden before the callback runs, so the callback may start a
    /// new View, which returns early while isPlaying is set.
    /// </summary>
    public static void Choice(int idx) {
        instance.isPlaying = false;
        instance.isChocing = false;
        instance.Viewer.SetActive(false);
        EventSystem.current.SetSelectedGameObject(null);
        instance.Info.Choices[idx].Callback();
    }

    public static string NowTitle { get { return instance.Info.Title; } }
    public static string NowPageMessage { get { return instance.Info.Messages[instance.pageIndex]; } }
    /// <summary>
    /// Shows the current line up to viewIndex beneath the full previous line. With TextPerLine 10
    /// and viewIndex 23, characters 20 to 23 follow characters 10 to 19 and a newline. Non-breaking
    /// spaces keep the Text from wrapping at spaces.
    /// </summary>
    public static string PlayingMessage {
        get {
            int indexLine = instance.viewIndex / instance.TextPerLine;
            int startIndex = indexLine * instance.TextPerLine;
            int length = instance.viewIndex - startIndex + 1;
            var now = NowPageMessage.Substring(startIndex, length);
            if (indexLine != 0) {
                return (NowPageMessage.Substring((indexLine - 1) * instance.TextPerLine, instance.TextPerLine) + "\n" + now).Replace(' ', '\u00A0');
            } else {
                return now.Replace(' ', '\u00A0');
            }
        }
    }
    public static bool IsPlaying { get { return instance.isPlaying; } }
    public static bool IsRunning {
        get {
            if (!instance.isPlaying || instance.isChocing) {
                return false;
            } else {
                return instance.pageIndex != instance.Info.Messages.Length - 1 || instance.viewIndex != NowPageMessage.Length - 1;
            }
        }
    }

    void Awake() {
        instance = this;

        Input.BindButton(ButtonType.A, h => IsPlaying, OnA);
    }

    public void OnA() {
        Skip();
    }

    public static void View(string titleKey, params string[] messageKey) {
        View(new Dictionary<string, string>(), titleKey, messageKey);
    }

    public static void View(Dictionary<string, string> param, string titleKey, params string[] messageKey) {
        var titleLabel = new I18nString(titleKey, I18n.Info.Table);
        var messageLabels = messageKey.Select(k => new I18nString(k, I18n.Info.Table)).ToArray();
        View(new MessageInfo() { Title = titleLabel.Build(param), Messages = messageLabels.Select(m => m.Build(param)).ToArray(), Choices = new ChoiceInfo[0] });
    }

    public static void View(I18nString title, params I18nString[] message) {
        View(new MessageInfo() { Title = title.Build(), Messages = message.Select(m => m.Build()).ToArray(), Choices = new ChoiceInfo[0] });
    }

    /// <summary>
    /// Ignored, not queued, while a message plays. Info.Choices must not be null because Skip reads
    /// its Length.
    /// </summary>
    public static void View(MessageInfo info) {
        if (instance.isPlaying) return;
        instance.Info = info;
        instance.viewIndex = 0;
        instance.pageIndex = 0;

        instance.isPlaying = true;
        if (instance.Viewer.GetComponent<ChatViewer>().TitleText) instance.Viewer.GetComponent<ChatViewer>().TitleText.text = "";
        instance.Viewer.GetComponent<ChatViewer>().ChatText.text = "";
        instance.Viewer.GetComponent<ChatViewer>().BigChoiceBase.SetActive(false);
        instance.Viewer.GetComponent<ChatViewer>().SmallChoiceBase.SetActive(false);
        instance.Viewer.SetActive(true);
        instance.StartCoroutine(instance.Play());
    }

    public static void Skip() {
        if (!instance.isPlaying || instance.isChocing) return;

        if (instance.pageIndex == instance.Info.Messages.Length - 1 && instance.viewIndex == NowPageMessage.Length - 1) {
            if (instance.Info.Choices.Length != 0) {
                instance.isChocing = true;
                instance.Viewer.GetComponent<ChatViewer>().OpenChoice(instance.Info.IsBigChoice, instance.Info.Choices);
            } else {
                instance.isPlaying = false;
                instance.Viewer.SetActive(false);
            }
        } else {
            // Jumps to the start of the next line, capped at the page end. TextPerLine 10 and
            // viewIndex 13 give 20, or 17 on an 18-character page. Play then turns the page.
            var next = (instance.viewIndex / instance.TextPerLine + 1) * instance.TextPerLine;
            next = Mathf.Min(next, NowPageMessage.Length - 1);
            instance.viewIndex = next;
        }
    }

    System.Collections.IEnumerator Play() {
        while (instance.pageIndex != instance.Info.Messages.Length - 1 || viewIndex != NowPageMessage.Length) {
            yield return new WaitForSeconds(1 / PlaySpeed);
            instance.viewIndex++;
            if (instance.viewIndex == NowPageMessage.Length && instance.pageIndex < instance.Info.Messages.Length - 1) {
                instance.viewIndex = 0;
                instance.pageIndex++;
            }
        }
        // Steps back from Length to the last character, which is the end state Skip checks.
        viewIndex = NowPageMessage.Length - 1;
    }
}
