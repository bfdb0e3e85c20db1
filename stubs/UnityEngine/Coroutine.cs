// Stand-in for Unity (UnityEngine): Coroutine, a running StartCoroutine that another coroutine can wait on.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Unity keeps coroutine state in native code; this stub holds it here.
    /// </summary>
    public sealed class Coroutine : YieldInstruction
    {
        internal readonly MonoBehaviour owner;
        internal readonly IEnumerator routine;
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal bool done;
        internal CoroutineWait wait;
        internal double resumeAt;
        internal int yieldFrame;
        internal int endOfFrameTicket;
        internal Coroutine waitingOn;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            this.owner = owner;
            this.routine = routine;
            stack.Push(routine);
        }
    }
}
