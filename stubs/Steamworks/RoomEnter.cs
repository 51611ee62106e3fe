// Stands in for Facepunch.Steamworks' RoomEnter: the outcome of joining a lobby.
namespace Steamworks
{
    public enum RoomEnter
    {
        Success = 1,
        DoesntExist = 2,
        NotAllowed = 3,
        Full = 4
    }
}
