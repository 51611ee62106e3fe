// Stands in for SFB (Standalone File Browser): the native open/save file dialogs. There is no dialog here: the
// "chosen" files come from OpenPaths / SavePath, which the host or a test sets, else from the environment
// variables SFB_OPEN_PATHS (paths joined by the platform's path separator) and SFB_SAVE_PATH. Nothing set means
// the user cancelled: no paths, or "".
using System;
using System.IO;
using System.Linq;

namespace SFB
{
    public static class StandaloneFileBrowser
    {
        public static string[] OpenPaths;
        public static string SavePath;

        public static string[] OpenFilePanel(string title, string directory, string extension, bool multiselect)
        {
            var paths = OpenPaths ?? (Environment.GetEnvironmentVariable("SFB_OPEN_PATHS") ?? "")
                .Split(Path.PathSeparator, StringSplitOptions.RemoveEmptyEntries);
            // The dialog only offers files with the filter's extension.
            paths = paths.Where(p => MatchesExtension(p, extension)).ToArray();
            return multiselect ? paths : paths.Take(1).ToArray();
        }

        public static string SaveFilePanel(string title, string directory, string defaultName, string extension)
        {
            var path = SavePath ?? Environment.GetEnvironmentVariable("SFB_SAVE_PATH") ?? "";
            if (path == "") return "";
            // A folder stands for accepting the default name there; the filter's extension is added when missing.
            if (Directory.Exists(path)) path = Path.Combine(path, defaultName);
            if (!MatchesExtension(path, extension)) path += "." + extension;
            return path;
        }

        static bool MatchesExtension(string path, string extension)
        {
            return string.IsNullOrEmpty(extension) || string.Equals(Path.GetExtension(path).TrimStart('.'), extension, StringComparison.OrdinalIgnoreCase);
        }
    }
}
