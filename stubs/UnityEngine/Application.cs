// Stand-in for UnityEngine.Application (Unity engine), written from the calls in src/.
// The folders are set by the host (EngineHost.Configure); the version and language come from the environment
// (GAME_VERSION, GAME_LANGUAGE) when set.
using System;
using System.IO;

namespace UnityEngine
{
    public static class Application
    {
        public static string dataPath = Path.Combine(Directory.GetCurrentDirectory(), "data");
        public static string persistentDataPath = Path.Combine(Directory.GetCurrentDirectory(), "persistent");
        public static string version = Environment.GetEnvironmentVariable("GAME_VERSION") ?? "1.0.0";
        public static bool isPlaying = true;

        public static SystemLanguage systemLanguage
        {
            get
            {
                string lang = Environment.GetEnvironmentVariable("GAME_LANGUAGE");
                return lang != null && Enum.TryParse(lang, true, out SystemLanguage l) ? l : SystemLanguage.English;
            }
        }
    }

    public enum SystemLanguage
    {
        English,
        Korean,
        ChineseSimplified,
        ChineseTraditional,
        Russian,
        Japanese,
        German
    }
}
