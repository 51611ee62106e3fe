// Stands in for Facepunch.Steamworks' Connection (SteamNetworkingSockets): a handle on one game-phase
// connection of this copy, known by its Id.
namespace Steamworks.Data
{
    public struct Connection
    {
        public uint Id;

        public bool SendMessage(byte[] data)
        {
            return LoopbackLink.All.TryGetValue(Id, out var link) && link.Send(data);
        }

        public void Close()
        {
            if (LoopbackLink.All.TryGetValue(Id, out var link))
            {
                link.Close();
            }
        }

        public override string ToString()
        {
            return Id.ToString();
        }
    }

    public struct ConnectionInfo
    {
        public SteamId Identity;
    }

    public struct NetAddress
    {
        public ushort Port;

        // Only the loopback address exists in this stand-in.
        public static NetAddress LocalHost(ushort port)
        {
            return new NetAddress { Port = port };
        }
    }
}
