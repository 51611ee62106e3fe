// Stands in for Facepunch.Steamworks' SteamClient. Identity comes from the environment (STEAM_ID, STEAM_NAME);
// callbacks that other copies of the game cause are queued and run by RunCallbacks on the caller's (main) thread.
using System;
using System.Diagnostics;

namespace Steamworks
{
    public static class SteamClient
    {
        static SteamId? id;
        static string name;

        public static bool IsValid { get; private set; }

        public static SteamId SteamId
        {
            get
            {
                if (id == null)
                {
                    var text = Environment.GetEnvironmentVariable("STEAM_ID");
                    id = ulong.TryParse(text, out var value) ? value : 76561190000000000UL + (ulong)Process.GetCurrentProcess().Id;
                }
                return id.Value;
            }
        }

        public static string Name
        {
            get
            {
                if (name == null)
                {
                    name = Environment.GetEnvironmentVariable("STEAM_NAME");
                    if (string.IsNullOrEmpty(name))
                    {
                        name = $"Player{SteamId.Value % 100000}";
                    }
                }
                return name;
            }
        }

        public static void Init(uint appid, bool asyncCallbacks = true)
        {
            IsValid = true;
        }

        public static void RunCallbacks()
        {
            LoopbackSteam.RunCallbacks();
        }

        public static void Shutdown()
        {
            IsValid = false;
            LoopbackSteam.Disconnect();
        }
    }
}
