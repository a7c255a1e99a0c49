// Stand-in for the Unity engine: coroutines and what they yield (null = next frame, WaitForSeconds in game time,
// WaitForEndOfFrame, WaitUntil and any CustomYieldInstruction such as WWW, a nested IEnumerator or
// Coroutine = wait until it has finished, AsyncOperation = wait until isDone).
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

    // Runs as a nested routine: the coroutine waits a frame at a time while keepWaiting is true.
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

    public sealed class WaitUntil : CustomYieldInstruction
    {
        readonly Func<bool> m_Predicate;

        public WaitUntil(Func<bool> predicate)
        {
            m_Predicate = predicate;
        }

        public override bool keepWaiting
        {
            get { return !m_Predicate(); }
        }
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal readonly MonoBehaviour m_Owner;
        internal bool m_Done;
        readonly Stack<IEnumerator> m_Stack = new Stack<IEnumerator>();
        object m_Wait;
        float m_ResumeAt;
        int m_LastFrame;
        bool m_LastAtEnd;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            m_Owner = owner;
            m_Stack.Push(routine);
        }

        // Whether what the routine last yielded lets it go on now (in the update or the end-of-frame phase).
        internal bool Ready(bool atEndOfFrame)
        {
            if (m_Done)
            {
                return false;
            }
            if (m_Wait is WaitForEndOfFrame)
            {
                return atEndOfFrame && (Time.frameCount > m_LastFrame || !m_LastAtEnd);
            }
            if (atEndOfFrame || Time.frameCount <= m_LastFrame)
            {
                return false;
            }
            if (m_Wait is WaitForSeconds)
            {
                return Time.time >= m_ResumeAt;
            }
            if (m_Wait is Coroutine)
            {
                return ((Coroutine)m_Wait).m_Done;
            }
            if (m_Wait is AsyncOperation)
            {
                return ((AsyncOperation)m_Wait).isDone;
            }
            return true;
        }

        // Runs the routine up to its next yield (or its end).
        internal void Resume(bool atEndOfFrame)
        {
            m_LastFrame = Time.frameCount;
            m_LastAtEnd = atEndOfFrame;
            m_Wait = null;
            while (!m_Done)
            {
                IEnumerator top = m_Stack.Peek();
                bool more;
                try
                {
                    more = top.MoveNext();
                }
                catch (Exception e)
                {
                    Frames.LogException(e);
                    m_Done = true;
                    return;
                }
                if (!more)
                {
                    m_Stack.Pop();
                    if (m_Stack.Count == 0)
                    {
                        m_Done = true;
                        ResumeWaiters(atEndOfFrame);
                    }
                    continue;
                }
                object yielded = top.Current;
                if (yielded is IEnumerator)
                {
                    m_Stack.Push((IEnumerator)yielded);
                    continue;
                }
                m_Wait = yielded;
                if (yielded is WaitForSeconds)
                {
                    m_ResumeAt = Time.time + ((WaitForSeconds)yielded).m_Seconds;
                }
                return;
            }
        }

        // Coroutines that yielded this one go on at once, as in Unity.
        void ResumeWaiters(bool atEndOfFrame)
        {
            foreach (Coroutine c in Frames.s_Coroutines.ToArray())
            {
                if (c.m_Wait == this && !c.m_Done)
                {
                    c.Resume(atEndOfFrame);
                }
            }
        }
    }
}
