/// <summary>
/// Helpers on NetworkConnectState.
/// </summary>
public static class NetworkConnectStateExt
{
    // In a networked game (host or guest), as opposed to offline or only in a lobby.
    public static bool IsInGame(this NetworkConnectState state)
    {
        return state == NetworkConnectState.Client || state == NetworkConnectState.Server;
    }
}
