using Steamworks;

/// <summary>
/// A guest's connection to the host's game socket: every packet from the host is published as it came.
/// </summary>
public class TFMConnectionManager : ConnectionManager
{
    public override void OnMessage(byte[] data)
    {
        PacketHandler.Publish(NetworkHandler.Deserialize(data));
    }
}
