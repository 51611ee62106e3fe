// Stands in for Facepunch.Steamworks' SteamFriends: there is no overlay, so the invite prints the lobby id.
using System;

namespace Steamworks
{
    public static class SteamFriends
    {
        public static void OpenGameInviteOverlay(SteamId lobbyId)
        {
            Console.WriteLine($"[steam] invite: join lobby {lobbyId.Value}");
        }
    }
}
