// Stands in for Facepunch.Steamworks' Friend: a handle on another account; its name comes from the local broker.
namespace Steamworks
{
    public struct Friend
    {
        public SteamId Id;

        public Friend(SteamId id)
        {
            Id = id;
        }

        public bool IsMe => Id.Value == SteamClient.SteamId.Value;

        public string Name => IsMe ? SteamClient.Name : LoopbackSteam.NameOf(Id);
    }
}
