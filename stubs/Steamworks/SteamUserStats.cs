// Stands in for Facepunch.Steamworks' SteamUserStats: integer stats kept in a JSON file per account
// (STEAM_DATA_DIR/<SteamId>/stats.json); StoreStats writes the file.
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;

namespace Steamworks
{
    public static class SteamUserStats
    {
        static Dictionary<string, int> stats;

        static string FilePath => Path.Combine(LoopbackSteam.AccountFolder, "stats.json");

        static Dictionary<string, int> Stats
        {
            get
            {
                if (stats == null)
                {
                    stats = File.Exists(FilePath)
                        ? JsonConvert.DeserializeObject<Dictionary<string, int>>(File.ReadAllText(FilePath))
                        : new Dictionary<string, int>();
                }
                return stats;
            }
        }

        public static int GetStatInt(string name)
        {
            return Stats.TryGetValue(name, out var value) ? value : 0;
        }

        public static bool SetStat(string name, int value)
        {
            // Any name is accepted and added; in Facepunch.Steamworks, setting a stat the app does
            // not define returns false.
            Stats[name] = value;
            return true;
        }

        public static bool AddStat(string name, int amount = 1)
        {
            return SetStat(name, GetStatInt(name) + amount);
        }

        public static bool StoreStats()
        {
            Directory.CreateDirectory(LoopbackSteam.AccountFolder);
            File.WriteAllText(FilePath, JsonConvert.SerializeObject(Stats));
            return true;
        }
    }
}
