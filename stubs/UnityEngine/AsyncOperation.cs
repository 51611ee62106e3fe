// Stand-in for UnityEngine.AsyncOperation (Unity engine), written from the calls in src/ (what SendWebRequest returns).
// A coroutine that yields one resumes once isDone.
namespace UnityEngine
{
    public abstract class AsyncOperation : YieldInstruction
    {
        public abstract bool isDone { get; }
    }
}
