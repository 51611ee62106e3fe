// Stands in for Facepunch.Steamworks' LobbyQuery: the broker answers with the joinable public lobbies with room
// whose data match every key/value filter; null when there is none.
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Steamworks.Data
{
    public struct LobbyQuery
    {
        Dictionary<string, string> filters;

        public LobbyQuery WithKeyValue(string key, string value)
        {
            var copy = filters == null ? new Dictionary<string, string>() : new Dictionary<string, string>(filters);
            copy[key] = value;
            return new LobbyQuery { filters = copy };
        }

        public Task<Lobby[]> RequestAsync()
        {
            var reply = LoopbackSteam.Request(new BrokerMessage { Op = "list", Filters = filters ?? new Dictionary<string, string>() });
            if (reply?.States == null || reply.States.Count == 0)
            {
                return Task.FromResult<Lobby[]>(null);
            }
            foreach (var state in reply.States)
            {
                LoopbackSteam.Remember(state);
            }
            return Task.FromResult(reply.States.Select(s => new Lobby(s.Id)).ToArray());
        }
    }
}
