// Part of the Steamworks stand-in (no Facepunch counterpart): one line of JSON between a copy of the game and
// the local broker, and the broker's record of one lobby.
using System.Collections.Generic;

namespace Steamworks
{
    internal class BrokerMessage
    {
        public string Op;
        public long Req;
        public ulong From;
        public ulong To;
        public ulong Lobby;
        public string Key;
        public string Value;
        public int Number;
        public byte[] Data;
        public LobbyState State;
        public List<LobbyState> States;
        public Dictionary<string, string> Filters;
    }

    internal class LobbyState
    {
        public ulong Id;
        public ulong Owner;
        public int MaxMembers;
        public bool Joinable = true;
        public bool Public = true;
        public List<ulong> Members = new List<ulong>();
        public Dictionary<ulong, string> Names = new Dictionary<ulong, string>();
        public Dictionary<string, string> Data = new Dictionary<string, string>();
        public Dictionary<ulong, Dictionary<string, string>> MemberData = new Dictionary<ulong, Dictionary<string, string>>();

        public LobbyState Settings()
        {
            return new LobbyState { Id = Id, Owner = Owner, MaxMembers = MaxMembers, Joinable = Joinable, Public = Public };
        }
    }
}
