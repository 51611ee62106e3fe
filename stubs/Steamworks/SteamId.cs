// Stands in for Facepunch.Steamworks' SteamId: a 64-bit account or lobby id that converts to and from ulong.
namespace Steamworks
{
    public struct SteamId
    {
        public ulong Value;

        public static implicit operator SteamId(ulong value)
        {
            return new SteamId { Value = value };
        }

        public static implicit operator ulong(SteamId value)
        {
            return value.Value;
        }

        public override string ToString()
        {
            return Value.ToString();
        }
    }
}
