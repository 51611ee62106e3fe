// Stands in for Facepunch.Steamworks' Lobby: a handle holding only the lobby id. Reads come from this copy's
// mirror of the broker's lobby; lobby data and settings are written by the owner only, member data by each member.
// As on Steam, the lobby data set in a frame goes out on the next frame, together (LoopbackSteam.PostData).
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Steamworks.Data
{
    public struct Lobby
    {
        public SteamId Id;

        public Lobby(SteamId id)
        {
            Id = id;
        }

        LobbyState State => LoopbackSteam.Find(Id);

        public IEnumerable<Friend> Members => State == null ? new Friend[0] : State.Members.Select(m => new Friend(m)).ToArray();

        public int MemberCount => State?.Members.Count ?? 0;

        public int MaxMembers
        {
            get => State?.MaxMembers ?? 0;
            set
            {
                if (IsOwnedBy(SteamClient.SteamId))
                {
                    State.MaxMembers = value;
                    PostSettings();
                }
            }
        }

        public Friend Owner => new Friend(State?.Owner ?? 0);

        public bool IsOwnedBy(SteamId id)
        {
            return State != null && State.Owner == id.Value;
        }

        public string GetData(string key)
        {
            return State != null && State.Data.TryGetValue(key, out var value) ? value : "";
        }

        public bool SetData(string key, string value)
        {
            if (!IsOwnedBy(SteamClient.SteamId) || key.Length > 255 || value.Length > 8192)
            {
                return false;
            }
            if (GetData(key) != value)
            {
                State.Data[key] = value;
                LoopbackSteam.PostData(Id, key, value);
            }
            return true;
        }

        public bool DeleteData(string key)
        {
            if (!IsOwnedBy(SteamClient.SteamId))
            {
                return false;
            }
            if (State.Data.Remove(key))
            {
                LoopbackSteam.PostData(Id, key, null);
            }
            return true;
        }

        public string GetMemberData(Friend member, string key)
        {
            if (State != null && State.MemberData.TryGetValue(member.Id.Value, out var data) && data.TryGetValue(key, out var value))
            {
                return value;
            }
            return "";
        }

        public void SetMemberData(string key, string value)
        {
            var me = SteamClient.SteamId.Value;
            if (State == null || !State.Members.Contains(me) || GetMemberData(new Friend(me), key) == value)
            {
                return;
            }
            if (!State.MemberData.TryGetValue(me, out var data))
            {
                State.MemberData[me] = data = new Dictionary<string, string>();
            }
            data[key] = value;
            LoopbackSteam.Post(new BrokerMessage { Op = "member", Lobby = Id, Key = key, Value = value });
        }

        public bool SetJoinable(bool joinable)
        {
            if (!IsOwnedBy(SteamClient.SteamId))
            {
                return false;
            }
            State.Joinable = joinable;
            PostSettings();
            return true;
        }

        public bool SetPublic()
        {
            return SetVisible(true);
        }

        public bool SetPrivate()
        {
            return SetVisible(false);
        }

        bool SetVisible(bool isPublic)
        {
            if (!IsOwnedBy(SteamClient.SteamId))
            {
                return false;
            }
            State.Public = isPublic;
            PostSettings();
            return true;
        }

        void PostSettings()
        {
            LoopbackSteam.Post(new BrokerMessage { Op = "settings", Lobby = Id, State = State.Settings() });
        }

        /// <summary>
        /// Always returns true, even when this account is not a member and the broker drops the
        /// chat; Facepunch returns Steam's result of sending.
        /// </summary>
        public bool SendChatString(string message)
        {
            LoopbackSteam.Post(new BrokerMessage { Op = "chat", Lobby = Id, Value = message });
            return true;
        }

        /// <summary>
        /// Returns an already finished task after Request has blocked for the answer; Facepunch's
        /// Join completes later, once Steam's reply arrives.
        /// </summary>
        public Task<RoomEnter> Join()
        {
            var reply = LoopbackSteam.Request(new BrokerMessage { Op = "join", Lobby = Id });
            var result = reply == null ? RoomEnter.DoesntExist : (RoomEnter)reply.Number;
            if (result == RoomEnter.Success)
            {
                LoopbackSteam.Remember(reply.State);
                SteamMatchmaking.Entered(this);
            }
            return Task.FromResult(result);
        }

        public void Leave()
        {
            LoopbackSteam.Post(new BrokerMessage { Op = "leave", Lobby = Id });
            LoopbackSteam.Forget(Id);
        }
    }
}
