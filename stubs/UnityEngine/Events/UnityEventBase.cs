// Headless UnityEngine stand-in: the base of UnityEvents: serialized persistent calls, then runtime listeners (not serialized).
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    [Serializable]
    public abstract class UnityEventBase
    {
        [SerializeField]
        private List<PersistentCall> m_PersistentCalls = new List<PersistentCall>();

        private List<Delegate> m_Listeners = new List<Delegate>();

        private List<Delegate> Listeners
        {
            get { return m_Listeners ?? (m_Listeners = new List<Delegate>()); }
        }

        internal List<PersistentCall> PersistentCalls
        {
            get { return m_PersistentCalls ?? (m_PersistentCalls = new List<PersistentCall>()); }
        }

        public void RemoveAllListeners()
        {
            Listeners.Clear();
        }

        protected void AddDelegate(Delegate listener)
        {
            if (listener != null)
            {
                Listeners.Add(listener);
            }
        }

        protected void RemoveDelegate(Delegate listener)
        {
            // Only the first equal listener is removed; Unity's RemoveListener drops every
            // registration of the same target and method, so a listener added twice goes in one
            // call there.
            int index = Listeners.FindIndex(d => d.Equals(listener));
            if (index >= 0)
            {
                Listeners.RemoveAt(index);
            }
        }

        // NOTE: Persistent calls first, then runtime listeners, each from a snapshot taken before any runs (as Unity).
        protected void InvokeAll(object[] args, Type[] argTypes, Action<Delegate> callListener)
        {
            foreach (var call in PersistentCalls.ToArray())
            {
                if (call != null)
                {
                    call.Invoke(args, argTypes);
                }
            }
            foreach (var listener in Listeners.ToArray())
            {
                callListener(listener);
            }
        }
    }
}
