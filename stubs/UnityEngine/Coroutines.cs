// Stand-in for Unity's coroutine types and scheduler (Unity engine, not rebuilt): Coroutine, YieldInstruction, WaitForSeconds, CustomYieldInstruction.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    // Derives from YieldInstruction here (not in Unity) so that stand-ins may return one where a YieldInstruction is expected.
    public abstract class CustomYieldInstruction : YieldInstruction, IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current => null;
        public bool MoveNext() => keepWaiting;
        public virtual void Reset() { }
    }

    public sealed class Coroutine : YieldInstruction
    {
        readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal MonoBehaviour owner;
        internal bool done;
        object wait;
        int waitFrame;
        double resumeAt;

        internal static Coroutine Start(IEnumerator routine, MonoBehaviour owner)
        {
            var c = new Coroutine { owner = owner };
            c.stack.Push(routine);
            EngineLoop.coroutines.Add(c);
            c.Step();
            return c;
        }

        // Runs until the next wait; a yielded IEnumerator (also a CustomYieldInstruction) runs nested to its end.
        void Step()
        {
            while (!done && stack.Count > 0)
            {
                var top = stack.Peek();
                bool more;
                try { more = top.MoveNext(); }
                catch (Exception e) { Debug.LogError(e); done = true; return; }
                if (!more) { stack.Pop(); continue; }
                if (top.Current is IEnumerator nested) { stack.Push(nested); continue; }
                wait = top.Current;
                waitFrame = Time.frameCount;
                if (wait is WaitForSeconds w) resumeAt = Time.now + w.seconds;
                return;
            }
            done = true;
        }

        bool Ready() => wait is Coroutine c ? c.done
            : Time.frameCount > waitFrame && (!(wait is WaitForSeconds) || Time.now >= resumeAt - 1e-6);

        internal static void ResumeAll()
        {
            var list = EngineLoop.coroutines;
            foreach (var c in list.ToArray()) if (!c.done && c.Ready()) c.Step();
            list.RemoveAll(c => c.done);
        }
    }
}
