// Stands in for Facepunch.Steamworks' SteamMatchmaking: lobbies live in the local broker (see LoopbackSteam);
// creating and joining answer at once, the events of other members arrive through SteamClient.RunCallbacks.
using System;
using System.Threading.Tasks;
using Steamworks.Data;

namespace Steamworks
{
    public static class SteamMatchmaking
    {
        public static event Action<Lobby> OnLobbyEntered;
        public static event Action<Lobby, Friend> OnLobbyMemberJoined;
        public static event Action<Lobby, Friend> OnLobbyMemberLeave;
        public static event Action<Lobby, Friend, string> OnChatMessage;
        public static event Action<Lobby> OnLobbyDataChanged;

        public static LobbyQuery LobbyList => new LobbyQuery();

        public static Task<Lobby?> CreateLobbyAsync(int maxMembers = 100)
        {
            var reply = LoopbackSteam.Request(new BrokerMessage { Op = "create", Number = maxMembers });
            if (reply?.State == null)
            {
                return Task.FromResult<Lobby?>(null);
            }
            LoopbackSteam.Remember(reply.State);
            var lobby = new Lobby(reply.State.Id);
            // Raises OnLobbyEntered inside this call and returns an already completed task (null
            // when the broker gives no state); in Facepunch.Steamworks the task completes from a
            // Steam callback.
            OnLobbyEntered?.Invoke(lobby);
            return Task.FromResult<Lobby?>(lobby);
        }

        public static async Task<Lobby?> JoinLobbyAsync(SteamId lobbyId)
        {
            var lobby = new Lobby(lobbyId);
            return await lobby.Join() == RoomEnter.Success ? lobby : (Lobby?)null;
        }

        internal static void Entered(Lobby lobby) => OnLobbyEntered?.Invoke(lobby);
        internal static void MemberJoined(Lobby lobby, Friend friend) => OnLobbyMemberJoined?.Invoke(lobby, friend);
        internal static void MemberLeft(Lobby lobby, Friend friend) => OnLobbyMemberLeave?.Invoke(lobby, friend);
        internal static void Chat(Lobby lobby, Friend friend, string text) => OnChatMessage?.Invoke(lobby, friend, text);
        internal static void DataChanged(Lobby lobby) => OnLobbyDataChanged?.Invoke(lobby);
    }
}
