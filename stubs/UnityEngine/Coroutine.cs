// Stand-in for the Unity engine: UnityEngine.Coroutine, a routine run by the frame step. It
// resumes after the frame's Update when what it yielded is over: null (the next frame),
// WaitForSeconds, a custom instruction (WWW), another Coroutine, an AsyncOperation, or a nested
// IEnumerator that runs in place.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class Coroutine : YieldInstruction
    {
        internal readonly MonoBehaviour owner;
        internal readonly IEnumerator routine;
        private readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        private object waitingFor;
        private int yieldFrame;
        private float yieldTime;
        internal bool done;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            this.owner = owner;
            this.routine = routine;
            stack.Push(routine);
        }

        internal void Stop()
        {
            done = true;
        }

        internal bool IsReady()
        {
            if (Time.frameCount <= yieldFrame)
            {
                return false;
            }
            return waitingFor is WaitForSeconds wait ? Time.time - yieldTime >= wait.seconds : IsOver(waitingFor);
        }

        private static bool IsOver(object instruction)
        {
            switch (instruction)
            {
                case CustomYieldInstruction custom:
                    return !custom.keepWaiting;
                case Coroutine coroutine:
                    return coroutine.done;
                case AsyncOperation operation:
                    return operation.isDone;
                default:
                    return true;
            }
        }

        internal void Advance()
        {
            while (!done)
            {
                var top = stack.Peek();
                bool moved;
                try
                {
                    moved = top.MoveNext();
                }
                catch (System.Exception e)
                {
                    done = true;
                    Debug.LogException(e);
                    return;
                }
                if (!moved)
                {
                    stack.Pop();
                    done = stack.Count == 0;
                    continue;
                }
                var current = top.Current;
                if (current is IEnumerator nested && !(current is CustomYieldInstruction))
                {
                    stack.Push(nested);
                    continue;
                }
                if ((current is CustomYieldInstruction || current is Coroutine || current is AsyncOperation) && IsOver(current))
                {
                    continue;
                }
                waitingFor = current;
                yieldFrame = Time.frameCount;
                yieldTime = Time.time;
                return;
            }
        }
    }
}
