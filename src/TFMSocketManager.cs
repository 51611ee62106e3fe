using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using Steamworks;
using Steamworks.Data;

/// <summary>
/// The host's game socket. It knows which connection plays which team (Players, filled by
/// NetworkHandler.SetClientPlayerIndex), keeps what each guest reports about itself (UserDataPacket), stamps
/// every other packet with the sender's team ID and publishes it.
/// </summary>
public class TFMSocketManager : SocketManager
{
    // The host's own team ID.
    public int ServerIndex;

    public Dictionary<int, uint> Players = new Dictionary<int, uint>();

    Dictionary<uint, SteamId> SteamIds = new Dictionary<uint, SteamId>();
    Dictionary<uint, Dictionary<string, string>> UserData = new Dictionary<uint, Dictionary<string, string>>();

    // A guest's packets hold only the game's own types and these collections; any other type is refused before it
    // is built.
    static readonly AllowedTypesBinder GuestTypes = new AllowedTypesBinder(typeof(TFMPacket).Assembly.GetTypes().Concat(new[]
    {
        typeof(List<int>), typeof(HashSet<int>), EqualityComparer<int>.Default.GetType(), typeof(List<MatchStat>), typeof((MatchFlowStep, int))
    }).ToArray());

    public override void OnConnected(Connection connection, ConnectionInfo info)
    {
        base.OnConnected(connection, info);
        SteamIds[connection.Id] = info.Identity;
        UserData[connection.Id] = new Dictionary<string, string>();
    }

    public override void OnMessage(Connection connection, ConnectionInfo info, byte[] data)
    {
        TFMPacket packet;
        try { packet = NetworkHandler.Deserialize(data, GuestTypes); }
        catch (SerializationException) { return; }
        if (packet is UserDataPacket user)
        {
            UserData[connection.Id][user.Key] = user.Value;
            return;
        }
        packet.PlayerIndex = -1;
        foreach (var pair in Players)
        {
            if (pair.Value == connection.Id)
            {
                packet.PlayerIndex = pair.Key;
            }
        }
        PacketHandler.Publish(packet);
    }

    public SteamId GetSteamId(uint connectionId)
    {
        return SteamIds[connectionId];
    }

    public string GetUserData(int playerIndex, string key)
    {
        if (Players.TryGetValue(playerIndex, out var connectionId) && UserData.TryGetValue(connectionId, out var data)
            && data.TryGetValue(key, out var value))
        {
            return value;
        }
        return "";
    }
}
