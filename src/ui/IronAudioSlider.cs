    /*
     * Binds a Slider to the music or SFX volume held by the LotusAudioController model. OnEnable
     * copies the stored volume into the slider each time it is shown. Event_ChangeVolume writes a
     * new value back and saves the model. For any other category the slider keeps its value and a
     * change only saves.
     */
    using solnerex.core;
    using UnityEngine;
    using UnityEngine.UI;

    namespace iron.ui
    {
        [RequireComponent(typeof(Slider))]
        public class IronAudioSlider : MonoBehaviour
        {
            [SerializeField]
            private AudioCategory category;

            LotusAudioController controller;
            Slider slider;

            void Awake()
            {
                controller = Finder.FindOrThrow<LotusAudioController>();
                slider = GetComponent<Slider>();
            }

            void OnEnable()
            {
                float value = slider.value;
                switch (category)
                {
                    case AudioCategory.Music:
                        value = controller.Model.MusicVolume;
                        break;
                    case AudioCategory.SFX:
                        value = controller.Model.SFXVolume;
                        break;
                }

                // Assigning a different value raises the slider's onValueChanged, so a bound
                // Event_ChangeVolume runs and saves the same value back.
                slider.value = value;
            }

            public void Event_ChangeVolume(float value)
            {
                switch(category)
                {
                    case AudioCategory.Music:
                        controller.Model.MusicVolume = value;
                        break;
                    case AudioCategory.SFX:
                        controller.Model.SFXVolume = value;
                        break;
                }

                controller.Model.Save();
            }
        }
    }
