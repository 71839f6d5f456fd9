// Headless UnityEngine stand-in: UnityEvent with two arguments (see UnityEvent.cs for the serialized form).
using System;

namespace UnityEngine.Events
{
    [Serializable]
    public class UnityEvent<T0, T1> : UnityEventBase
    {
        private static readonly Type[] s_Types = { typeof(T0), typeof(T1) };

        public void AddListener(UnityAction<T0, T1> call)
        {
            AddDelegate(call);
        }

        public void RemoveListener(UnityAction<T0, T1> call)
        {
            RemoveDelegate(call);
        }

        public void Invoke(T0 arg0, T1 arg1)
        {
            InvokeAll(new object[] { arg0, arg1 }, s_Types, d => ((UnityAction<T0, T1>)d)(arg0, arg1));
        }
    }
}
