/*
 * Fills one key/value row, adding a colon after the key and showing a null value as empty text.
 */
using UnityEngine;
using UI = UnityEngine.UI;
using Steamworks;

using Syvovan;

public class LobbyRoomInfo : MonoBehaviour
{
    public UI.Text Key;
    public UI.Text Value;

    public void Init((string, string) data)
    {
        Key.text = data.Item1 + ":"; // NotTranslate
        Value.text = data.Item2 ?? ""; // NotTranslate
    }
}
