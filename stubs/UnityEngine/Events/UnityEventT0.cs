// Headless UnityEngine stand-in: UnityEvent with one argument (see UnityEvent.cs for the serialized form).
using System;

namespace UnityEngine.Events
{
    [Serializable]
    public class UnityEvent<T0> : UnityEventBase
    {
        private static readonly Type[] s_Types = { typeof(T0) };

        public void AddListener(UnityAction<T0> call)
        {
            AddDelegate(call);
        }

        public void RemoveListener(UnityAction<T0> call)
        {
            RemoveDelegate(call);
        }

        public void Invoke(T0 arg0)
        {
            InvokeAll(new object[] { arg0 }, s_Types, d => ((UnityAction<T0>)d)(arg0));
        }
    }
}
