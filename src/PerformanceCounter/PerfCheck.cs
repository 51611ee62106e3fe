using System;
using System.Diagnostics;

namespace PerformanceCounter
{
    /// <summary>
    /// Logs how long the block it is created for took: using (new PerfCheck("name")) { ... }.
    /// </summary>
    public class PerfCheck : IDisposable
    {
        readonly string Name;
        readonly Stopwatch Watch = Stopwatch.StartNew();

        public PerfCheck(string name)
        {
            Name = name;
        }

        public void Dispose()
        {
            Watch.Stop();
            UnityEngine.Debug.Log($"{Name}: {Watch.ElapsedMilliseconds} ms");
        }
    }
}
