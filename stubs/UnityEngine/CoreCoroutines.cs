// Stand-in for the Unity engine: coroutines and what they yield (WaitForSeconds, AsyncOperation, ...).
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Base class of the values a coroutine yields to wait for something.
    /// </summary>
    public class YieldInstruction
    {
    }

    /// <summary>
    /// Waits the given seconds of game (scaled) time.
    /// </summary>
    public sealed class WaitForSeconds : YieldInstruction
    {
        internal float m_Seconds;

        /// <summary>
        /// Waits the given seconds of game time.
        /// </summary>
        public WaitForSeconds(float seconds)
        {
            m_Seconds = seconds;
        }
    }

    /// <summary>
    /// Waits until the end of the frame, after the GUI pass.
    /// </summary>
    public sealed class WaitForEndOfFrame : YieldInstruction
    {
    }

    /// <summary>
    /// Waits until the next fixed step, after its FixedUpdate messages.
    /// </summary>
    public sealed class WaitForFixedUpdate : YieldInstruction
    {
    }

    /// <summary>
    /// An operation that finishes later (level loading, unloading assets); a coroutine can yield it.
    /// </summary>
    public class AsyncOperation : YieldInstruction
    {
        internal bool m_IsDone;

        internal AsyncOperation()
        {
        }

        internal AsyncOperation(bool done)
        {
            m_IsDone = done;
        }

        /// <summary>True once the operation has finished.</summary>
        public bool isDone
        {
            get { return m_IsDone; }
        }

        /// <summary>0 until the operation has finished, then 1.</summary>
        public float progress
        {
            get { return m_IsDone ? 1f : 0f; }
        }
    }

    /// <summary>
    /// A running coroutine; another coroutine can yield it to wait until it ends.
    /// </summary>
    public sealed class Coroutine : YieldInstruction
    {
        internal enum Wait
        {
            None,
            NextFrame,
            Seconds,
            FixedUpdate,
            EndOfFrame,
            Child,
            Async
        }

        internal MonoBehaviour m_Owner;
        internal IEnumerator m_Routine;
        internal string m_MethodName;
        internal bool m_Done;
        internal bool m_Stepping;
        internal Wait m_Wait;
        internal long m_WaitSeq;
        internal int m_WaitFrame;
        internal long m_WaitFixedStep;
        internal double m_WaitTime;
        internal AsyncOperation m_WaitOperation;
        internal Coroutine m_WaitChild;
        internal List<Coroutine> m_Waiters;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
        {
            m_Owner = owner;
            m_Routine = routine;
            m_MethodName = methodName;
        }
    }

    /// <summary>
    /// The running coroutines and the frame phases that resume them.
    /// </summary>
    internal static class Coroutines
    {
        internal static readonly List<Coroutine> s_List = new List<Coroutine>();
        static long s_Seq;

        /// <summary>
        /// Starts a coroutine and runs it up to its first yield.
        /// </summary>
        internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine, string methodName)
        {
            Coroutine c = new Coroutine(owner, routine, methodName);
            s_List.Add(c);
            Step(c);
            return c;
        }

        static void Step(Coroutine c)
        {
            if (c.m_Done || c.m_Stepping)
            {
                return;
            }
            c.m_Wait = Coroutine.Wait.None;
            c.m_Stepping = true;
            bool more;
            try
            {
                more = c.m_Routine.MoveNext();
            }
            catch (Exception e)
            {
                Debug.LogException(e, c.m_Owner);
                more = false;
            }
            c.m_Stepping = false;
            if (c.m_Done)
            {
                return;
            }
            if (!more)
            {
                Finish(c);
                return;
            }
            SetWait(c, c.m_Routine.Current);
        }

        /// <summary>
        /// Ends a coroutine and resumes the coroutines that wait for it.
        /// </summary>
        static void Finish(Coroutine c)
        {
            c.m_Done = true;
            if (c.m_Waiters == null)
            {
                return;
            }
            Coroutine[] waiters = c.m_Waiters.ToArray();
            c.m_Waiters = null;
            for (int i = 0; i < waiters.Length; i++)
            {
                Coroutine w = waiters[i];
                if (!w.m_Done && w.m_Wait == Coroutine.Wait.Child && w.m_WaitChild == c)
                {
                    if (OwnerAlive(w))
                    {
                        Step(w);
                    }
                    else
                    {
                        w.m_Done = true;
                    }
                }
            }
        }

        static void SetWait(Coroutine c, object value)
        {
            c.m_WaitSeq = ++s_Seq;
            c.m_WaitFrame = Time.frameCount;
            c.m_Wait = Coroutine.Wait.NextFrame;
            if (value == null)
            {
                return;
            }
            WaitForSeconds seconds = value as WaitForSeconds;
            if (seconds != null)
            {
                c.m_Wait = Coroutine.Wait.Seconds;
                c.m_WaitTime = Time.s_Time + seconds.m_Seconds;
                return;
            }
            if (value is WaitForFixedUpdate)
            {
                c.m_Wait = Coroutine.Wait.FixedUpdate;
                c.m_WaitFixedStep = Time.s_FixedStepCount;
                return;
            }
            if (value is WaitForEndOfFrame)
            {
                c.m_Wait = Coroutine.Wait.EndOfFrame;
                return;
            }
            Coroutine child = value as Coroutine;
            IEnumerator nested = value as IEnumerator;
            if (nested != null)
            {
                child = Start(c.m_Owner, nested, null);
            }
            if (child != null)
            {
                if (!child.m_Done)
                {
                    c.m_Wait = Coroutine.Wait.Child;
                    c.m_WaitChild = child;
                    if (child.m_Waiters == null)
                    {
                        child.m_Waiters = new List<Coroutine>();
                    }
                    child.m_Waiters.Add(c);
                }
                return;
            }
            AsyncOperation operation = value as AsyncOperation;
            if (operation != null)
            {
                c.m_Wait = Coroutine.Wait.Async;
                c.m_WaitOperation = operation;
            }
        }

        static bool OwnerAlive(Coroutine c)
        {
            MonoBehaviour owner = c.m_Owner;
            return !Object.IsNull(owner) && owner.m_GameObject != null && owner.m_GameObject.m_InScene && owner.m_GameObject.activeInHierarchy;
        }

        /// <summary>
        /// Stops the coroutines of a script: all of them, those of one method name, or the one
        /// running an enumerator.
        /// </summary>
        internal static void Stop(MonoBehaviour owner, string methodName, IEnumerator routine)
        {
            for (int i = 0; i < s_List.Count; i++)
            {
                Coroutine c = s_List[i];
                if (ReferenceEquals(c.m_Owner, owner) && (methodName == null || c.m_MethodName == methodName)
                    && (routine == null || ReferenceEquals(c.m_Routine, routine)))
                {
                    c.m_Done = true;
                }
            }
        }

        /// <summary>
        /// Resumes the coroutines whose wait (of the given kinds) is over, in the order they started.
        /// Those that yield again during the pass wait for the next one.
        /// </summary>
        static void Resume(bool frame, bool fixedStep, bool endOfFrame)
        {
            long seq = s_Seq;
            Coroutine[] list = s_List.ToArray();
            for (int i = 0; i < list.Length; i++)
            {
                Coroutine c = list[i];
                if (c.m_Done || c.m_WaitSeq > seq)
                {
                    continue;
                }
                if (!OwnerAlive(c))
                {
                    c.m_Done = true;
                    continue;
                }
                bool resume = false;
                switch (c.m_Wait)
                {
                    case Coroutine.Wait.NextFrame:
                        resume = frame && Time.frameCount > c.m_WaitFrame;
                        break;
                    case Coroutine.Wait.Seconds:
                        resume = frame && Time.frameCount > c.m_WaitFrame && Time.s_Time + 1e-6 >= c.m_WaitTime;
                        break;
                    case Coroutine.Wait.Async:
                        resume = frame && Time.frameCount > c.m_WaitFrame && c.m_WaitOperation.isDone;
                        break;
                    case Coroutine.Wait.FixedUpdate:
                        resume = fixedStep && Time.s_FixedStepCount > c.m_WaitFixedStep;
                        break;
                    case Coroutine.Wait.EndOfFrame:
                        resume = endOfFrame;
                        break;
                }
                if (resume)
                {
                    Step(c);
                }
            }
            s_List.RemoveAll(delegate (Coroutine c) { return c.m_Done; });
        }

        /// <summary>
        /// The pass after Update: null, numbers, WaitForSeconds and AsyncOperation.
        /// </summary>
        internal static void RunFrame()
        {
            Resume(true, false, false);
        }

        /// <summary>
        /// The pass after each fixed step's FixedUpdate: WaitForFixedUpdate.
        /// </summary>
        internal static void RunFixedStep()
        {
            Resume(false, true, false);
        }

        /// <summary>
        /// The pass at the end of the frame: WaitForEndOfFrame.
        /// </summary>
        internal static void RunEndOfFrame()
        {
            Resume(false, false, true);
        }
    }
}
