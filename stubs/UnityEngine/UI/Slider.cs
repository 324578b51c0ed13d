// Stand-in for the Unity engine (UnityEngine.UI): Slider, a value kept within its range that raises onValueChanged.
using System;
using UnityEngine.Events;

namespace UnityEngine.UI
{
    public class Slider : Selectable
    {
        [Serializable]
        public class SliderEvent : UnityEvent<float>
        {
        }

        [SerializeField]
        private float minValueField;

        [SerializeField]
        private float maxValueField = 1f;

        [SerializeField]
        private bool wholeNumbersField;

        [SerializeField]
        private float valueField;

        public SliderEvent onValueChanged = new SliderEvent();

        public float minValue
        {
            get => minValueField;
            set
            {
                minValueField = value;
                Set(valueField, true);
            }
        }

        public float maxValue
        {
            get => maxValueField;
            set
            {
                maxValueField = value;
                Set(valueField, true);
            }
        }

        public bool wholeNumbers
        {
            get => wholeNumbersField;
            // Unity applies the value again when wholeNumbers changes; this setter leaves a
            // fractional value unrounded until the value is next set.
            set => wholeNumbersField = value;
        }

        public float value
        {
            get => valueField;
            set => Set(value, true);
        }

        public float normalizedValue
        {
            get => Mathf.Approximately(minValueField, maxValueField) ? 0f : (valueField - minValueField) / (maxValueField - minValueField);
            set => this.value = minValueField + (maxValueField - minValueField) * Mathf.Clamp01(value);
        }

        public void SetValueWithoutNotify(float input) => Set(input, false);

        private void Set(float input, bool notify)
        {
            float clamped = Mathf.Clamp(input, minValueField, maxValueField);
            if (wholeNumbersField)
            {
                clamped = Mathf.RoundToInt(clamped);
            }
            if (valueField == clamped)
            {
                return;
            }
            valueField = clamped;
            if (notify)
            {
                onValueChanged.Invoke(clamped);
            }
        }
    }
}
