// Headless UnityEngine stand-in: UnityEvent without arguments.
// Serialized form (prefab JSON) of every UnityEvent field: Button "m_OnClick", Toggle "onValueChanged", InputField
// "m_OnValueChanged"/"m_OnEndEdit", Slider/Scrollbar/ScrollRect "m_OnValueChanged", a script's own UnityEvent fields:
//   "m_OnClick": { "m_PersistentCalls": [ { "target": { "ref": "Path" }, "method": "Name" }, … ] }
// optionally with a fixed argument: { "target": …, "method": "SetActive", "argument": "false" }.
// "target" is a GameObject or a component; for a GameObject the method is looked up on the GameObject itself (SetActive…)
// and then on its components in order. The method is found by name at any visibility, base classes included (property
// setters as "set_enabled"). Without "argument" a method taking the event's own arguments (dynamic) is preferred, then a
// parameterless one; with "argument" a one-parameter method (string, number, bool or enum) gets that fixed value.
// Persistent calls run before runtime listeners. Runtime listeners (AddListener) are not serialized, so Instantiate copies
// the persistent calls only (their targets remapped into the copy).
using System;

namespace UnityEngine.Events
{
    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        private static readonly object[] s_NoArgs = new object[0];
        private static readonly Type[] s_NoTypes = new Type[0];

        public UnityEvent()
        {
        }

        public void AddListener(UnityAction call)
        {
            AddDelegate(call);
        }

        public void RemoveListener(UnityAction call)
        {
            RemoveDelegate(call);
        }

        public void Invoke()
        {
            InvokeAll(s_NoArgs, s_NoTypes, d => ((UnityAction)d)());
        }
    }
}
