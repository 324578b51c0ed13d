    /*
     * Binds a Toggle to the music or SFX mute flag of the LotusAudioController model, where isOn
     * true means muted. OnEnable copies the stored flag into the toggle, and Event_ToggleMute
     * writes changes back and saves. Other categories leave the toggle as is and only save.
     */
    using solnerex.core;
    using UnityEngine;
    using UnityEngine.UI;

    namespace iron.ui
    {
        [RequireComponent(typeof(Toggle))]
        public class IronAudioToggle : MonoBehaviour
        {
            [SerializeField]
            private AudioCategory category;

            LotusAudioController controller;
            Toggle toggle;

            void Awake()
            {
                controller = Finder.FindOrThrow<LotusAudioController>();
                toggle = GetComponent<Toggle>();
            }

            void OnEnable()
            {
                bool value = toggle.isOn;
                switch (category)
                {
                    case AudioCategory.Music:
                        value = controller.Model.MusicMuted;
                        break;
                    case AudioCategory.SFX:
                        value = controller.Model.SFXMuted;
                        break;
                }

                // Changing isOn raises onValueChanged, so a bound Event_ToggleMute stores and
                // saves the same flag again.
                toggle.isOn = value;
            }

            public void Event_ToggleMute(bool value)
            {
                switch (category)
                {
                    case AudioCategory.Music:
                        controller.Model.MusicMuted = value;
                        break;
                    case AudioCategory.SFX:
                        controller.Model.SFXMuted = value;
                        break;
                }

                controller.Model.Save();
            }
        }
    }
