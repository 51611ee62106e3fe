// Stand-in for UnityEngine.Time (Unity engine), written from the calls in src/.
// The EngineHost advances the clock once a frame by a fixed step; deltaTime is that step times timeScale.
namespace UnityEngine
{
    public static class Time
    {
        internal static float step = 1f / 60f;

        public static float timeScale = 1f;
        public static float time { get; internal set; }
        public static float unscaledTime { get; internal set; }
        public static float deltaTime { get { return step * timeScale; } }
        public static int frameCount { get; internal set; }
    }
}
