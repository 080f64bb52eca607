// Stand-in for the Unity engine's coroutines, yield instructions and AsyncOperation (simulated time).
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float m_Seconds;
        public WaitForSeconds(float seconds) => m_Seconds = seconds;
    }

    public sealed class WaitForEndOfFrame : YieldInstruction { }

    // Runs as a nested IEnumerator: the coroutine waits a frame while keepWaiting is true.
    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current => null;
        public bool MoveNext() => keepWaiting;
        public virtual void Reset() { }
    }

    public sealed class WaitWhile : CustomYieldInstruction
    {
        readonly Func<bool> m_predicate;
        public WaitWhile(Func<bool> predicate) => m_predicate = predicate;
        public override bool keepWaiting => m_predicate();
    }

    public sealed class WaitUntil : CustomYieldInstruction
    {
        readonly Func<bool> m_predicate;
        public WaitUntil(Func<bool> predicate) => m_predicate = predicate;
        public override bool keepWaiting => !m_predicate();
    }

    public class AsyncOperation : YieldInstruction
    {
        internal int m_doneFrame = int.MaxValue;
        internal AsyncOperation(int framesToWait) => m_doneFrame = Time.frameCount + framesToWait;
        public bool isDone => Time.frameCount >= m_doneFrame;
        /// <summary>
        /// Progress here is only 0 or 1, unlike Unity, which reports values in between while the
        /// operation runs.
        /// </summary>
        public float progress => isDone ? 1f : 0f;
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal readonly MonoBehaviour m_owner;
        internal readonly IEnumerator m_routine;
        readonly Stack<IEnumerator> m_stack = new Stack<IEnumerator>();
        internal bool m_done;
        object m_wait;
        double m_resumeAt;
        int m_yieldFrame;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine) { m_owner = owner; m_routine = routine; m_stack.Push(routine); }
        internal void Stop() { m_done = true; m_stack.Clear(); }
        internal bool AtEndOfFrame => m_wait is WaitForEndOfFrame;
        internal bool WaitsFor(Coroutine c) => ReferenceEquals(m_wait, c);
        internal bool Ready => m_wait switch
        {
            WaitForSeconds _ => Time.Now >= m_resumeAt,
            Coroutine c => c.m_done,
            AsyncOperation op => op.isDone,
            WaitForEndOfFrame _ => true,
            _ => Time.frameCount > m_yieldFrame,
        };

        // Runs until the next yield; a yielded IEnumerator runs inside this one, which resumes when it ends.
        internal void Step()
        {
            while (!m_done)
            {
                var top = m_stack.Peek();
                bool more;
                try { more = top.MoveNext(); }
                catch (Exception e) { Debug.LogException(e); Stop(); return; }
                if (m_done) return;
                if (!more)
                {
                    m_stack.Pop();
                    if (m_stack.Count == 0) { m_done = true; StandInEngine.ResumeWaiters(this); }
                    continue;
                }
                m_wait = top.Current;
                if (m_wait is IEnumerator inner) { m_stack.Push(inner); continue; }
                m_yieldFrame = Time.frameCount;
                if (m_wait is WaitForSeconds s) m_resumeAt = Time.Now + s.m_Seconds;
                return;
            }
        }
    }
}
