// Stand-in for UnityEngine.Coroutine (Unity engine), written from the calls in src/.
// A running coroutine: a stack of IEnumerators (nested ones pushed on top) and what it waits for.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class Coroutine : YieldInstruction
    {
        internal readonly MonoBehaviour owner;
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal readonly IEnumerator root;
        internal object waitingFor;
        internal float resumeAt;
        internal int lastFrame = -1;
        internal bool done;
        internal string methodName;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            this.owner = owner;
            root = routine;
            stack.Push(routine);
        }

        internal IEnumerator Root
        {
            get { return root; }
        }
    }
}
