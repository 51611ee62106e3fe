// Stands in for Facepunch.Steamworks' SteamNetworkingUtils: the send buffer size is only kept (loopback has no cap).
namespace Steamworks
{
    public static class SteamNetworkingUtils
    {
        public static int SendBufferSize { get; set; }
    }
}
