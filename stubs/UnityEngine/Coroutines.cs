// Stand-in for Unity's coroutines and yield instructions: null, WaitForSeconds(Realtime),
// WaitUntil/WaitWhile, WaitForEndOfFrame, WaitForFixedUpdate, nested enumerators and coroutines,
// and AsyncOperation, driven by Engine.Step.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    /// <summary>
    /// Coroutines run on one static list that Engine.Step resumes in fixed, frame and end-of-frame
    /// phases; each keeps a stack of nested enumerators and the object it waits on, with
    /// WaitForSeconds stored as an absolute time on Time.timeAsDouble.
    /// </summary>
    public class YieldInstruction { }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour m_owner;
        internal IEnumerator m_root;
        internal string m_methodName;
        internal readonly Stack<IEnumerator> m_stack = new Stack<IEnumerator>();
        internal object m_wait;
        internal int m_frame;
        internal bool m_done;
        internal readonly List<Coroutine> m_waiters = new List<Coroutine>();
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal float m_Seconds;
        public WaitForSeconds(float seconds) { m_Seconds = seconds; }
    }

    public sealed class WaitForFixedUpdate : YieldInstruction { }
    public sealed class WaitForEndOfFrame : YieldInstruction { }

    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current => null;
        public bool MoveNext() => keepWaiting;
        public virtual void Reset() { }
    }

    public class WaitForSecondsRealtime : CustomYieldInstruction
    {
        double m_until = -1;
        public float waitTime { get; set; }
        public WaitForSecondsRealtime(float time) { waitTime = time; }
        public override bool keepWaiting
        {
            get
            {
                if (m_until < 0) m_until = Time.realtimeSinceStartupAsDouble + waitTime;
                if (Time.realtimeSinceStartupAsDouble < m_until - 1e-6) return true;
                m_until = -1;
                return false;
            }
        }
        public override void Reset() => m_until = -1;
    }

    public sealed class WaitUntil : CustomYieldInstruction
    {
        readonly Func<bool> m_predicate;
        public WaitUntil(Func<bool> predicate) { m_predicate = predicate; }
        public override bool keepWaiting => !m_predicate();
    }

    public sealed class WaitWhile : CustomYieldInstruction
    {
        readonly Func<bool> m_predicate;
        public WaitWhile(Func<bool> predicate) { m_predicate = predicate; }
        public override bool keepWaiting => m_predicate();
    }

    internal static class Coroutines
    {
        internal enum Phase { Fixed, Frame, EndOfFrame }
        static readonly List<Coroutine> s_running = new List<Coroutine>();

        internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine)
        {
            var c = new Coroutine { m_owner = owner, m_root = routine };
            c.m_stack.Push(routine);
            s_running.Add(c);
            Advance(c);
            return c;
        }

        static void Advance(Coroutine c)
        {
            c.m_wait = null;
            while (!c.m_done)
            {
                if (c.m_stack.Count == 0) { Finish(c); return; }
                var top = c.m_stack.Peek();
                bool moved;
                try { moved = top.MoveNext(); }
                catch (Exception e) { Debug.LogException(e); Finish(c); return; }
                if (c.m_done) return;
                if (!moved) { c.m_stack.Pop(); continue; }
                var cur = top.Current;
                if (cur is IEnumerator nested) { c.m_stack.Push(nested); continue; }
                if (cur is Coroutine other)
                {
                    if (other.m_done) continue;
                    other.m_waiters.Add(c);
                }
                c.m_wait = cur is WaitForSeconds w ? (object)(Time.timeAsDouble + w.m_Seconds) : cur;
                c.m_frame = Time.frameCount;
                return;
            }
        }

        static void Finish(Coroutine c)
        {
            if (c.m_done) return;
            c.m_done = true;
            s_running.Remove(c);
            foreach (var w in c.m_waiters.ToList())
                if (!w.m_done && w.m_wait == c) Advance(w);
            c.m_waiters.Clear();
        }

        internal static void Resume(Phase phase)
        {
            foreach (var c in s_running.ToList())
            {
                if (c.m_done || !s_running.Contains(c)) continue;
                bool ready;
                switch (c.m_wait)
                {
                    case WaitForFixedUpdate _: ready = phase == Phase.Fixed; break;
                    case WaitForEndOfFrame _: ready = phase == Phase.EndOfFrame; break;
                    // A plain double yielded by a routine also lands here and is read as an
                    // absolute deadline, whereas Unity treats any yield value it does not
                    // recognise as a one-frame wait.
                    case double at: ready = phase == Phase.Frame && c.m_frame < Time.frameCount && Time.timeAsDouble >= at - 1e-6; break;
                    case Coroutine other: ready = other.m_done; break;
                    case AsyncOperation op: ready = phase == Phase.Frame && op.isDone; break;
                    default: ready = phase == Phase.Frame && c.m_frame < Time.frameCount; break;
                }
                if (ready) Advance(c);
            }
        }

        static void Stop(IEnumerable<Coroutine> list)
        {
            foreach (var c in list.ToList())
            {
                c.m_done = true;
                s_running.Remove(c);
            }
        }
        internal static void Stop(Coroutine c) => Stop(new[] { c });
        internal static void Stop(MonoBehaviour owner, IEnumerator routine) => Stop(s_running.Where(c => c.m_owner == owner && c.m_root == routine));
        internal static void Stop(MonoBehaviour owner, string method) => Stop(s_running.Where(c => c.m_owner == owner && c.m_methodName == method));
        internal static void StopAll(MonoBehaviour owner) => Stop(s_running.Where(c => c.m_owner == owner));
        internal static void Clear() => s_running.Clear();
    }
}
