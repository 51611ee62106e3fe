/*
 * Debug entry points: join the first listed Steam lobby and load LeagueLobbyScene, or connect
 * NetworkHandler with the local Steam ID.
 */
using Steamworks;
using UnityEngine;
using UnityEngine.SceneManagement;

public class TestLobbyHandler : MonoBehaviour
{
    public async void Connect()
    {
        var lobbies = await SteamMatchmaking.LobbyList.RequestAsync();
        await SteamMatchmaking.JoinLobbyAsync(lobbies[0].Id);
        SceneManager.LoadScene("LeagueLobbyScene");
    }

    public void TestConnect()
    {
        NetworkHandler.Instance.Connect(SteamClient.SteamId, true);
    }
}
