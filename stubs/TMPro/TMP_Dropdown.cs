// Stand-in for TextMesh Pro (TMPro): TMP_Dropdown, a list of options and the index chosen, raising onValueChanged.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace TMPro
{
    /// <summary>
    /// No caption or popup is drawn here, unlike TextMesh Pro's dropdown; only the option list and
    /// the clamped chosen index are kept.
    /// </summary>
    public class TMP_Dropdown : Selectable
    {
        [Serializable]
        public class OptionData
        {
            public OptionData(string text)
            {
                this.text = text;
            }

            public string text { get; set; }

            public Sprite image { get; set; }
        }

        [Serializable]
        public class DropdownEvent : UnityEvent<int>
        {
        }

        [SerializeField]
        private List<OptionData> optionsField = new List<OptionData>();

        [SerializeField]
        private int valueField;

        public DropdownEvent onValueChanged = new DropdownEvent();

        public List<OptionData> options
        {
            get => optionsField;
            set
            {
                optionsField = value;
                Set(valueField, false);
            }
        }

        public int value
        {
            get => valueField;
            set => Set(value, true);
        }

        public void SetValueWithoutNotify(int input) => Set(input, false);

        // Kept within the options, as the engine's dropdown does.
        private void Set(int input, bool notify)
        {
            int clamped = Mathf.Clamp(input, 0, Math.Max(0, optionsField.Count - 1));
            if (clamped == valueField)
            {
                return;
            }
            valueField = clamped;
            if (notify)
            {
                onValueChanged.Invoke(clamped);
            }
        }

        public void ClearOptions()
        {
            optionsField.Clear();
            valueField = 0;
        }

        public void AddOptions(List<string> texts)
        {
            optionsField.AddRange(texts.Select(t => new OptionData(t)));
        }

        public void AddOptions(List<OptionData> added)
        {
            optionsField.AddRange(added);
        }
    }
}
