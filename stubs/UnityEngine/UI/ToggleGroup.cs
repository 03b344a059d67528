/*
 * Stand-in for the engine's ToggleGroup (UnityEngine.UI): the toggles that name it and are active
 * join it. SetAllTogglesOff turns every member off (raising their events) even when switch-off is
 * not allowed. At Start, a group that does not allow switch-off turns its first member on if none
 * is on, and keeps only the first of several that are on.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class ToggleGroup : UIBehaviour
    {
        [SerializeField] bool m_AllowSwitchOff;
        [NonSerialized] readonly List<Toggle> m_Toggles = new List<Toggle>();

        public bool allowSwitchOff { get => m_AllowSwitchOff; set => m_AllowSwitchOff = value; }

        List<Toggle> Members()
        {
            m_Toggles.RemoveAll(t => t == null || t.group != this);
            return m_Toggles;
        }

        internal void RegisterToggle(Toggle toggle)
        {
            if (!m_Toggles.Contains(toggle)) m_Toggles.Add(toggle);
        }

        internal void UnregisterToggle(Toggle toggle) => m_Toggles.Remove(toggle);

        internal bool AnyTogglesOn() => Members().Any(t => t.isOn);

        internal void NotifyToggleOn(Toggle toggle, bool sendCallback)
        {
            foreach (Toggle t in Members().ToArray())
            {
                if (t == toggle) continue;
                if (sendCallback) t.isOn = false;
                else t.SetWithoutNotify(false);
            }
        }

        public void SetAllTogglesOff()
        {
            bool old = m_AllowSwitchOff;
            m_AllowSwitchOff = true;
            try
            {
                foreach (Toggle t in Members().ToArray()) t.isOn = false;
            }
            finally { m_AllowSwitchOff = old; }
        }

        protected override void Start()
        {
            base.Start();
            List<Toggle> members = Members();
            if (!m_AllowSwitchOff && members.Count > 0 && !members.Any(t => t.isOn))
                members[0].isOn = true;
            Toggle[] on = members.Where(t => t.isOn).ToArray();
            for (int i = 1; i < on.Length; i++) on[i].isOn = false;
        }
    }
}
