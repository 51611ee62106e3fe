// Stands in for Facepunch.Steamworks' SteamRemoteStorage: the "cloud" is a local folder per account,
// STEAM_DATA_DIR (default: the temp folder's steam-standin)/<SteamId>/remote.
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace Steamworks
{
    public static class SteamRemoteStorage
    {
        static string Folder
        {
            get
            {
                var dir = Path.Combine(LoopbackSteam.AccountFolder, "remote");
                Directory.CreateDirectory(dir);
                return dir;
            }
        }

        public static IEnumerable<string> Files => Directory.GetFiles(Folder).Select(Path.GetFileName).ToList();

        public static byte[] FileRead(string filename)
        {
            var path = Path.Combine(Folder, filename);
            return File.Exists(path) ? File.ReadAllBytes(path) : null;
        }

        public static bool FileWrite(string filename, byte[] data)
        {
            // A failure throws from File.WriteAllBytes rather than returning false as in
            // Facepunch.Steamworks, and no storage quota applies.
            File.WriteAllBytes(Path.Combine(Folder, filename), data);
            return true;
        }

        public static bool FileDelete(string filename)
        {
            var path = Path.Combine(Folder, filename);
            if (!File.Exists(path))
            {
                return false;
            }
            File.Delete(path);
            return true;
        }
    }
}
