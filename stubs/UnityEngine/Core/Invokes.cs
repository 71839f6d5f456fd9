// Headless UnityEngine stand-in: MonoBehaviour.Invoke and InvokeRepeating, by method name in scaled time.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    internal static class Invokes
    {
        private class Pending
        {
            internal MonoBehaviour m_Target;
            internal string m_Method;
            internal float m_Time;
            internal float m_Repeat;
        }

        private static readonly List<Pending> s_Pending = new List<Pending>();

        internal static void Clear()
        {
            s_Pending.Clear();
        }

        internal static void Add(MonoBehaviour target, string method, float time, float repeat)
        {
            if (Messages.Find(target.GetType(), method, null) == null)
            {
                Debug.LogError("Trying to Invoke method: " + target.GetType().Name + "." + method + " couldn't be called.");
                return;
            }
            s_Pending.Add(new Pending { m_Target = target, m_Method = method, m_Time = Time.time + time, m_Repeat = repeat });
        }

        internal static void Cancel(MonoBehaviour target, string method)
        {
            s_Pending.RemoveAll(p => p.m_Target == (object)target && (method == null || p.m_Method == method));
        }

        internal static void Run()
        {
            foreach (var pending in s_Pending.OrderBy(p => p.m_Time).ToArray())
            {
                if (pending.m_Time > Time.time || !s_Pending.Contains(pending))
                {
                    continue;
                }
                if (!pending.m_Target)
                {
                    s_Pending.Remove(pending);
                    continue;
                }
                if (pending.m_Repeat > 0f)
                {
                    pending.m_Time += pending.m_Repeat;
                }
                else
                {
                    s_Pending.Remove(pending);
                }
                Messages.Send(pending.m_Target, pending.m_Method, null);
            }
        }
    }
}
