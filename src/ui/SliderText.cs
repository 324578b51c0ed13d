using UnityEngine;
#if USE_UI_TOOLKIT
using UnityEngine.UIElements;
#else
using UnityEngine.UI;
#endif
using TMPro;
using localization;
using Canis.utils.localization;

using System.Globalization;

namespace iron.ui
{
    public class SliderText : MonoBehaviour
    {
		[SerializeField]
		private string minSliderValueText;

        [SerializeField]
        protected Slider slider;

        [SerializeField]
        protected TMP_Text sliderText;

        [SerializeField]
        bool showMaxValue = false;

        bool maxValueHidden = false;

        void Start()
        {
            if (!showMaxValue) { UpdateSliderValue(slider.value); }
            slider.onValueChanged.AddListener(UpdateSliderValue);
        }
        
        void OnEnable()
        {
            if (showMaxValue && !maxValueHidden) { HideText(); }
            maxValueHidden = false;
        }

        void OnDestroy()
        {
            slider.onValueChanged.RemoveListener(UpdateSliderValue);
        }

        public void HideText() => sliderText.text = string.Empty;

        public void ShowMaxValue()
        {
            maxValueHidden = false;
            UpdateSliderValue(slider.value);
        }

        public void HideMaxValue()
        {
            maxValueHidden = true;
            UpdateSliderValue(slider.value);
        }

        public void UpdateSliderValue(float sliderValue)
        {
			if (!string.IsNullOrEmpty(minSliderValueText) && sliderValue == slider.minValue)
			{
                sliderText.text = L.LT(minSliderValueText);
				return;
			}

			var displayValue = convertSliderValueToText(sliderValue);
            if (showMaxValue && !maxValueHidden)
            {
				displayValue += "/" + slider.maxValue.ToString(CultureInfo.CurrentCulture);
            }

            sliderText.text = displayValue;
        }

        protected virtual string convertSliderValueToText(float sliderValue) => sliderValue.ToString(CultureInfo.CurrentCulture);
    }
}
