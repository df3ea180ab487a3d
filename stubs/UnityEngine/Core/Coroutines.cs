// Stand-in for Unity's coroutines and yield instructions (Unity engine): only the members this
// project calls. Coroutines run in PlayerLoop.Step after Update: a yield of null (or of anything
// else not listed) resumes the next frame; WaitForSeconds once Time.time has advanced by its
// seconds; WaitForEndOfFrame at the end of the frame; an AsyncOperation once it is done; a
// Coroutine as soon as it finishes; a nested IEnumerator (also a CustomYieldInstruction such as
// WaitForSecondsRealtime or WWW) runs first to its end, then the outer one goes on at once.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class YieldInstruction
    {
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float m_Seconds;

        public WaitForSeconds(float seconds)
        {
            m_Seconds = seconds;
        }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction
    {
    }

    // A yield instruction that is an IEnumerator: waits while keepWaiting is true.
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

        public void Reset()
        {
        }
    }

    // Counts unscaled time from the first time it is waited on.
    public class WaitForSecondsRealtime : CustomYieldInstruction
    {
        private readonly float m_Seconds;
        private double m_Until = -1;

        public WaitForSecondsRealtime(float time)
        {
            m_Seconds = time;
        }

        public override bool keepWaiting
        {
            get
            {
                if (m_Until < 0)
                    m_Until = Time.s_UnscaledTime + m_Seconds;
                if (Time.s_UnscaledTime < m_Until)
                    return true;
                m_Until = -1;
                return false;
            }
        }
    }

    public class AsyncOperation : YieldInstruction
    {
        internal bool m_IsDone;

        public bool isDone
        {
            get { return m_IsDone; }
        }
    }

    public sealed class Coroutine : YieldInstruction
    {
        private enum Wait { NextFrame, Seconds, EndOfFrame, Coroutine, Operation }

        internal readonly MonoBehaviour m_Owner;
        private readonly Stack<IEnumerator> m_Stack = new Stack<IEnumerator>();
        private readonly List<Coroutine> m_Waiters = new List<Coroutine>();
        internal bool m_Done;
        private Wait m_Wait;
        private int m_Frame;
        private double m_Until;
        private AsyncOperation m_Operation;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            m_Owner = owner;
            m_Stack.Push(routine);
        }

        internal void Stop()
        {
            m_Done = true;
            EngineCoroutines.Remove(this);
        }

        // Runs the routine up to its next yield (or its end).
        internal void Advance()
        {
            while (!m_Done && m_Stack.Count > 0)
            {
                IEnumerator top = m_Stack.Peek();
                bool moved;
                try
                {
                    moved = top.MoveNext();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    Stop();
                    return;
                }
                if (m_Done)
                    return;
                if (!moved)
                {
                    m_Stack.Pop();
                    continue;
                }
                object yielded = top.Current;
                IEnumerator nested = yielded as IEnumerator;
                if (nested != null)
                {
                    m_Stack.Push(nested);
                    continue;
                }
                WaitOn(yielded);
                return;
            }
            if (m_Done)
                return;
            m_Done = true;
            EngineCoroutines.Remove(this);
            foreach (Coroutine waiter in m_Waiters.ToArray())
            {
                if (!waiter.m_Done)
                    waiter.Advance();
            }
        }

        private void WaitOn(object yielded)
        {
            m_Frame = Time.frameCount + 1;
            m_Wait = Wait.NextFrame;
            if (yielded is WaitForSeconds)
            {
                m_Wait = Wait.Seconds;
                m_Until = Time.s_Time + ((WaitForSeconds)yielded).m_Seconds;
            }
            else if (yielded is WaitForEndOfFrame)
            {
                m_Wait = Wait.EndOfFrame;
                m_Frame = PlayerLoop.InFrame ? Time.frameCount : Time.frameCount + 1;
            }
            else if (yielded is Coroutine && !((Coroutine)yielded).m_Done)
            {
                m_Wait = Wait.Coroutine;
                ((Coroutine)yielded).m_Waiters.Add(this);
            }
            else if (yielded is AsyncOperation)
            {
                m_Wait = Wait.Operation;
                m_Operation = (AsyncOperation)yielded;
            }
        }

        internal bool ReadyAfterUpdate()
        {
            if (m_Done || Time.frameCount < m_Frame)
                return false;
            switch (m_Wait)
            {
                case Wait.NextFrame: return true;
                case Wait.Seconds: return Time.s_Time >= m_Until;
                case Wait.Operation: return m_Operation.isDone;
                default: return false;
            }
        }

        internal bool ReadyAtEndOfFrame()
        {
            return !m_Done && m_Wait == Wait.EndOfFrame && Time.frameCount >= m_Frame;
        }
    }

    internal static class EngineCoroutines
    {
        private static readonly List<Coroutine> s_Running = new List<Coroutine>();

        internal static void Add(Coroutine c) { s_Running.Add(c); }
        internal static void Remove(Coroutine c) { s_Running.Remove(c); }
        internal static void Clear() { s_Running.Clear(); }

        internal static void StopAll(MonoBehaviour owner)
        {
            foreach (Coroutine c in s_Running.ToArray())
            {
                if (ReferenceEquals(c.m_Owner, owner))
                    c.Stop();
            }
        }

        internal static void RunAfterUpdate()
        {
            foreach (Coroutine c in s_Running.ToArray())
            {
                if (c.ReadyAfterUpdate())
                    c.Advance();
            }
        }

        internal static void RunEndOfFrame()
        {
            foreach (Coroutine c in s_Running.ToArray())
            {
                if (c.ReadyAtEndOfFrame())
                    c.Advance();
            }
        }
    }
}
