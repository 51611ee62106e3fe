// Stand-in for UnityEngine.YieldInstruction and the engine's wait objects (Unity engine), written from the calls in src/.
// The EngineHost's coroutine runner reads them: WaitForSeconds on scaled time, WaitForSecondsRealtime on
// unscaled time, WaitForEndOfFrame after LateUpdate, CustomYieldInstruction while keepWaiting.
using System.Collections;

namespace UnityEngine
{
    public class YieldInstruction
    {
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction
    {
    }

    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }

        public object Current
        {
            get { return null; }
        }

        public bool MoveNext()
        {
            return keepWaiting;
        }

        public virtual void Reset()
        {
        }
    }

    public class WaitForSecondsRealtime : CustomYieldInstruction
    {
        readonly float until;

        public WaitForSecondsRealtime(float time)
        {
            until = Time.unscaledTime + time;
        }

        public override bool keepWaiting
        {
            get { return Time.unscaledTime < until; }
        }
    }
}
