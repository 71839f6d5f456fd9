// Headless UnityEngine stand-in: a group of toggles of which at most one is on (exactly one unless allowSwitchOff).
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    [DisallowMultipleComponent]
    [RequireComponent(typeof(RectTransform))]
    public class ToggleGroup : UIBehaviour
    {
        [SerializeField]
        private bool m_AllowSwitchOff;

        private List<Toggle> m_Toggles = new List<Toggle>();

        /// <summary>
        /// This group never turns a toggle on by itself. Unity's ToggleGroup does so in
        /// EnsureValidState when none is on and allowSwitchOff is false.
        /// </summary>
        public bool allowSwitchOff
        {
            get { return m_AllowSwitchOff; }
            set { m_AllowSwitchOff = value; }
        }

        private List<Toggle> Toggles
        {
            get { return m_Toggles ?? (m_Toggles = new List<Toggle>()); }
        }

        private void ValidateToggleIsInGroup(Toggle toggle)
        {
            if (toggle == null || !Toggles.Contains(toggle))
            {
                throw new ArgumentException(string.Format("Toggle {0} is not part of ToggleGroup {1}", toggle, this));
            }
        }

        public void NotifyToggleOn(Toggle toggle)
        {
            NotifyToggleOn(toggle, true);
        }

        public void NotifyToggleOn(Toggle toggle, bool sendCallback)
        {
            ValidateToggleIsInGroup(toggle);
            foreach (var other in Toggles.ToArray())
            {
                if (other == toggle)
                {
                    continue;
                }
                if (sendCallback)
                {
                    other.isOn = false;
                }
                else
                {
                    other.SetIsOnWithoutNotify(false);
                }
            }
        }

        public void UnregisterToggle(Toggle toggle)
        {
            Toggles.Remove(toggle);
        }

        public void RegisterToggle(Toggle toggle)
        {
            if (!Toggles.Contains(toggle))
            {
                Toggles.Add(toggle);
            }
        }

        public bool AnyTogglesOn()
        {
            return Toggles.Any(t => t.isOn);
        }
    }
}
