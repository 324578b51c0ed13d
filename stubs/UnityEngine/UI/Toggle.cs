// Stand-in for the Unity engine (UnityEngine.UI): Toggle (isOn, onValueChanged, its group) and ToggleGroup.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.EventSystems;
using UnityEngine.Events;

namespace UnityEngine.UI
{
    public class Toggle : Selectable, IPointerClickHandler
    {
        [Serializable]
        public class ToggleEvent : UnityEvent<bool>
        {
        }

        [SerializeField]
        private bool isOnField;

        [SerializeField]
        private ToggleGroup groupField;

        public ToggleEvent onValueChanged = new ToggleEvent();

        public bool isOn
        {
            get => isOnField;
            set => Set(value, true);
        }

        public ToggleGroup group
        {
            get => groupField;
            set
            {
                groupField?.toggles.Remove(this);
                groupField = value;
                value?.toggles.Add(this);
                if (isOnField)
                {
                    value?.NotifyToggleOn(this);
                }
            }
        }

        public void SetIsOnWithoutNotify(bool value) => Set(value, false);

        private void Set(bool value, bool notify)
        {
            if (isOnField == value)
            {
                return;
            }
            // Unity keeps the group's last on toggle on whether or not it notifies, and then
            // raises onValueChanged with true; here it refuses only when notifying, and raises
            // nothing.
            if (!value && groupField is not null && !groupField.allowSwitchOff && groupField.toggles.Count(t => t.isOnField) == 1 && notify)
            {
                return;
            }
            isOnField = value;
            if (value)
            {
                groupField?.NotifyToggleOn(this, notify);
            }
            if (notify)
            {
                onValueChanged.Invoke(value);
            }
        }

        public void OnPointerClick(PointerEventData eventData)
        {
            if (eventData.button == PointerEventData.InputButton.Left && IsInteractable())
            {
                isOn = !isOn;
            }
        }
    }

    /// <summary>
    /// Nothing here turns a toggle on when allowSwitchOff is false and none is on; Unity's
    /// ToggleGroup does so when it starts.
    /// </summary>
    public class ToggleGroup : UIBehaviour
    {
        internal readonly List<Toggle> toggles = new List<Toggle>();

        [SerializeField]
        private bool allowSwitchOffField;

        public bool allowSwitchOff
        {
            get => allowSwitchOffField;
            set => allowSwitchOffField = value;
        }

        public void SetAllTogglesOff(bool sendCallback = true)
        {
            bool oldAllow = allowSwitchOffField;
            allowSwitchOffField = true;
            foreach (var toggle in toggles.ToArray())
            {
                if (sendCallback)
                {
                    toggle.isOn = false;
                }
                else
                {
                    toggle.SetIsOnWithoutNotify(false);
                }
            }
            allowSwitchOffField = oldAllow;
        }

        internal void NotifyToggleOn(Toggle toggle, bool sendCallback = true)
        {
            foreach (var other in toggles.Where(t => t != toggle).ToArray())
            {
                if (sendCallback)
                {
                    bool oldAllow = allowSwitchOffField;
                    allowSwitchOffField = true;
                    other.isOn = false;
                    allowSwitchOffField = oldAllow;
                }
                else
                {
                    other.SetIsOnWithoutNotify(false);
                }
            }
        }
    }
}
