// Stand-in for Unity.Profiling.ProfilerMarker (Unity engine), written from the calls in src/.
// A named marker; Auto() gives a scope to wrap in `using`. No profiler is attached, so the scope only holds the name.
using System;

namespace Unity.Profiling
{
    public struct ProfilerMarker
    {
        readonly string markerName;

        public ProfilerMarker(string name)
        {
            markerName = name;
        }

        public AutoScope Auto()
        {
            return new AutoScope(markerName);
        }

        public struct AutoScope : IDisposable
        {
            public readonly string Name;

            internal AutoScope(string name)
            {
                Name = name;
            }

            public void Dispose()
            {
            }
        }
    }
}
