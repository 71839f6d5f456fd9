// Headless UnityEngine stand-in: UnityEvent with three arguments (see UnityEvent.cs for the serialized form).
using System;

namespace UnityEngine.Events
{
    [Serializable]
    public class UnityEvent<T0, T1, T2> : UnityEventBase
    {
        private static readonly Type[] s_Types = { typeof(T0), typeof(T1), typeof(T2) };

        public void AddListener(UnityAction<T0, T1, T2> call)
        {
            AddDelegate(call);
        }

        public void RemoveListener(UnityAction<T0, T1, T2> call)
        {
            RemoveDelegate(call);
        }

        public void Invoke(T0 arg0, T1 arg1, T2 arg2)
        {
            InvokeAll(new object[] { arg0, arg1, arg2 }, s_Types, d => ((UnityAction<T0, T1, T2>)d)(arg0, arg1, arg2));
        }
    }
}
