// Stand-in for the Unity engine (a host program that is not here): coroutines and the yield
// instructions they wait on.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>Waits that many seconds of game time.</summary>
    public class WaitForSeconds
    {
        internal readonly float m_Seconds;
        public WaitForSeconds(float seconds) => m_Seconds = seconds;
    }

    /// <summary>Resumes at the end of the frame, after every Update and coroutine.</summary>
    public sealed class WaitForEndOfFrame
    {
    }

    /// <summary>A running coroutine, returned by StartCoroutine. Yielding it, or an IEnumerator, waits until it ends.</summary>
    public sealed class Coroutine
    {
        internal MonoBehaviour m_Owner;
        internal IEnumerator m_Routine;
        internal string m_Method;
        internal bool m_Done;
        internal int m_ReadyFrame;
        internal double m_ReadyTime;
        internal int m_EndOfFrame = -1;
        internal Coroutine m_WaitFor;

        internal Coroutine()
        {
        }
    }

    /// <summary>Every running coroutine, stepped by EngineHost.Frame.</summary>
    internal static class Coroutines
    {
        internal static readonly List<Coroutine> s_All = new List<Coroutine>();

        internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine, string method)
        {
            if (!owner.m_GameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
                return null;
            }
            var c = new Coroutine { m_Owner = owner, m_Routine = routine, m_Method = method };
            s_All.Add(c);
            Step(c);
            return c;
        }

        internal static void Stop(MonoBehaviour owner, Predicate<Coroutine> match)
        {
            foreach (Coroutine c in s_All)
            {
                if (ReferenceEquals(c.m_Owner, owner) && match(c))
                {
                    c.m_Done = true;
                }
            }
        }

        /// <summary>Runs c to its next yield.</summary>
        private static void Step(Coroutine c)
        {
            IEnumerator e = c.m_Routine;
            bool moved;
            try
            {
                moved = e.MoveNext();
            }
            catch (Exception ex)
            {
                Debug.LogException(ex);
                c.m_Done = true;
                return;
            }
            if (c.m_Done)
            {
                return;
            }
            if (!moved)
            {
                Finish(c);
                return;
            }

            c.m_WaitFor = null;
            c.m_EndOfFrame = -1;
            c.m_ReadyTime = 0;
            c.m_ReadyFrame = EngineHost.s_FrameCount + 1;
            switch (e.Current)
            {
                case Coroutine other:
                    c.m_WaitFor = other.m_Done ? null : other;
                    return;
                case IEnumerator nested:
                    Coroutine inner = Start(c.m_Owner, nested, null);
                    c.m_WaitFor = inner == null || inner.m_Done ? null : inner;
                    return;
                case WaitForSeconds wait:
                    c.m_ReadyTime = EngineHost.s_Time + wait.m_Seconds;
                    return;
                case WaitForEndOfFrame _:
                    bool thisFrame = EngineHost.s_InFrame && !EngineHost.s_InEndOfFrame;
                    c.m_EndOfFrame = EngineHost.s_FrameCount + (thisFrame ? 0 : 1);
                    return;
            }
        }

        /// <summary>c ended by itself: the coroutines waiting for it go on now.</summary>
        private static void Finish(Coroutine c)
        {
            c.m_Done = true;
            foreach (Coroutine waiting in s_All.ToArray())
            {
                if (!waiting.m_Done && ReferenceEquals(waiting.m_WaitFor, c))
                {
                    waiting.m_WaitFor = null;
                    Step(waiting);
                }
            }
        }

        /// <summary>Resumes the coroutines whose wait is over (all but end-of-frame waits).</summary>
        internal static void RunUpdate()
        {
            foreach (Coroutine c in s_All.ToArray())
            {
                if (c.m_Done || c.m_EndOfFrame >= 0)
                {
                    continue;
                }
                bool ready = c.m_WaitFor != null
                    ? c.m_WaitFor.m_Done
                    : EngineHost.s_FrameCount >= c.m_ReadyFrame && EngineHost.s_Time >= c.m_ReadyTime - 1e-5;
                if (ready)
                {
                    Step(c);
                }
            }
        }

        internal static void RunEndOfFrame()
        {
            foreach (Coroutine c in s_All.ToArray())
            {
                if (!c.m_Done && c.m_EndOfFrame >= 0 && c.m_EndOfFrame <= EngineHost.s_FrameCount)
                {
                    Step(c);
                }
            }
            s_All.RemoveAll(c => c.m_Done);
        }
    }
}
