using UnityEngine;
#if USE_UI_TOOLKIT
using UnityEngine.UIElements;
#else
using UnityEngine.UI;
#endif

namespace iron.ui
{
	public class SliderArrow : MonoBehaviour
	{
		#pragma warning disable 0649
		[SerializeField]
		private int sliderIncrement;

		[SerializeField]
		private Slider slider;
		#pragma warning restore 0649

		private Button button;

		void Start()
		{
			button = GetComponent<Button>();
			button.onClick.AddListener(incrementSlider);
		}

		void OnDestroy()
		{
			button.onClick.RemoveListener(incrementSlider);
		}

		void Update()
		{
			var interactable = true;

			if (sliderIncrement < 0 &&
					Mathf.Approximately(slider.value, slider.minValue))
			{
				interactable = false;
			}
			else if (sliderIncrement > 0 &&
					Mathf.Approximately(slider.value, slider.maxValue))
			{
				interactable = false;
			}

			button.interactable = interactable;
		}

		private void incrementSlider()
		{
			slider.value += sliderIncrement;
		}
	}
}
