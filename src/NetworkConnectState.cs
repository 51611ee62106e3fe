/// <summary>
/// Network connection role: none, lobby, client or server.
/// </summary>
public enum NetworkConnectState {
    None,
    Lobby,
    Client,
    Server
}
