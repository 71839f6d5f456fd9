// Headless UnityEngine stand-in: coroutines, run synchronously to their first yield and resumed by the frame loop.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    /// <summary>
    /// A list of running coroutines is kept; Start steps a new one at once to its first yield, and
    /// Step records the yielded value as its wait, starting a child coroutine for a yielded
    /// IEnumerator and stepping the parent as soon as that child ends. Resume steps, for one phase,
    /// those whose wait is met: WaitForFixedUpdate and WaitForEndOfFrame in their own phases,
    /// everything else in Update, WaitForSeconds against Time.time and AsyncOperation on isDone.
    /// Coroutines whose owner tests false are finished there, and each Stop kills a coroutine along
    /// with its chain of children.
    /// </summary>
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

    public sealed class WaitForFixedUpdate : YieldInstruction
    {
    }

    public sealed class WaitForEndOfFrame : YieldInstruction
    {
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour m_Owner;
        internal IEnumerator m_Routine;
        internal string m_MethodName;
        internal bool m_Done;
        internal object m_Wait;
        internal float m_WaitUntil;
        internal Coroutine m_Parent;
    }

    internal enum CoroutinePhase
    {
        FixedUpdate,
        Update,
        EndOfFrame
    }

    internal static class Coroutines
    {
        private static readonly List<Coroutine> s_Running = new List<Coroutine>();

        internal static void Clear()
        {
            s_Running.Clear();
        }

        internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine, string methodName)
        {
            if (routine == null)
            {
                return null;
            }
            if (!owner.gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
                return null;
            }
            var coroutine = new Coroutine { m_Owner = owner, m_Routine = routine, m_MethodName = methodName };
            s_Running.Add(coroutine);
            Step(coroutine);
            return coroutine;
        }

        private static void Finish(Coroutine coroutine)
        {
            coroutine.m_Done = true;
            s_Running.Remove(coroutine);
        }

        // NOTE: Advances a coroutine to its next yield and records what it waits for.
        private static void Step(Coroutine coroutine)
        {
            if (coroutine.m_Done)
            {
                return;
            }
            bool next;
            try
            {
                next = coroutine.m_Routine.MoveNext();
            }
            catch (Exception e)
            {
                Debug.LogException(e);
                next = false;
            }
            if (coroutine.m_Done)
            {
                return;
            }
            if (!next)
            {
                Finish(coroutine);
                ResumeParent(coroutine);
                return;
            }
            var current = coroutine.m_Routine.Current;
            coroutine.m_Wait = current;
            var seconds = current as WaitForSeconds;
            if (seconds != null)
            {
                coroutine.m_WaitUntil = Time.time + seconds.m_Seconds;
            }
            var nested = current as IEnumerator;
            if (nested != null)
            {
                var child = new Coroutine { m_Owner = coroutine.m_Owner, m_Routine = nested, m_Parent = coroutine };
                coroutine.m_Wait = child;
                s_Running.Add(child);
                Step(child);
            }
            else if (current is Coroutine && ((Coroutine)current).m_Done)
            {
                coroutine.m_Wait = null;
            }
        }

        private static void ResumeParent(Coroutine child)
        {
            var parent = child.m_Parent;
            if (parent != null && !parent.m_Done && parent.m_Wait == child)
            {
                parent.m_Wait = null;
                Step(parent);
            }
        }

        private static bool IsReady(Coroutine coroutine, CoroutinePhase phase)
        {
            var wait = coroutine.m_Wait;
            if (wait is WaitForFixedUpdate)
            {
                return phase == CoroutinePhase.FixedUpdate;
            }
            if (wait is WaitForEndOfFrame)
            {
                return phase == CoroutinePhase.EndOfFrame;
            }
            if (phase != CoroutinePhase.Update)
            {
                return false;
            }
            if (wait is WaitForSeconds)
            {
                return Time.time >= coroutine.m_WaitUntil;
            }
            var nested = wait as Coroutine;
            if (nested != null)
            {
                return nested.m_Done && nested.m_Parent != coroutine;
            }
            var operation = wait as AsyncOperation;
            if (operation != null)
            {
                return operation.isDone;
            }
            return !(wait is IEnumerator);
        }

        internal static void Resume(CoroutinePhase phase)
        {
            foreach (var coroutine in s_Running.ToArray())
            {
                if (coroutine.m_Done || !coroutine.m_Owner || !IsReady(coroutine, phase))
                {
                    if (!coroutine.m_Owner)
                    {
                        Finish(coroutine);
                    }
                    continue;
                }
                Step(coroutine);
            }
        }

        private static IEnumerable<Coroutine> Of(MonoBehaviour owner)
        {
            return s_Running.Where(c => c.m_Owner == (object)owner).ToArray();
        }

        private static void Kill(Coroutine coroutine)
        {
            foreach (var child in s_Running.Where(c => c.m_Parent == coroutine).ToArray())
            {
                Kill(child);
            }
            Finish(coroutine);
        }

        internal static void Stop(MonoBehaviour owner, IEnumerator routine)
        {
            foreach (var coroutine in Of(owner).Where(c => c.m_Routine == routine))
            {
                Kill(coroutine);
            }
        }

        internal static void Stop(MonoBehaviour owner, Coroutine routine)
        {
            if (routine != null && routine.m_Owner == (object)owner)
            {
                Kill(routine);
            }
        }

        internal static void Stop(MonoBehaviour owner, string methodName)
        {
            foreach (var coroutine in Of(owner).Where(c => c.m_MethodName == methodName))
            {
                Kill(coroutine);
            }
        }

        internal static void StopAll(MonoBehaviour owner)
        {
            foreach (var coroutine in Of(owner))
            {
                Kill(coroutine);
            }
        }
    }
}
