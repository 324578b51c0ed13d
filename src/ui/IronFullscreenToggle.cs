    /*
     * Lets a Toggle switch between fullscreen and windowed mode. OnEnable mirrors
     * Screen.fullScreen. When the requested state differs, Event_ToggleFullscreen runs a
     * SetResolutionCommand at the current width and height and stores the matching windowed flag
     * in the screen prefs.
     */
    using solnerex.core.prefs;
    using solnerex.core.commands;
    using solnerex.core.Unity.prefs;
    using solnerex.core.video.settings;
    using iron.prefs;
    using UnityEngine;
    using UnityEngine.UI;

    namespace iron.ui
    {
        [RequireComponent(typeof(Toggle))]
        public class IronFullscreenToggle : MonoBehaviour
        {
            private Toggle toggle;

            void Awake()
            {
                toggle = GetComponent<Toggle>();
            }

            void OnEnable()
            {
                toggle.isOn = Screen.fullScreen;
            }

            public void Event_ToggleFullscreen(bool value)
            {
                // A request equal to the current mode does nothing, so the onValueChanged raised
                // by OnEnable's sync issues no resolution change.
                if (value != Screen.fullScreen)
                {
                    CommandUtil.Execute(new SetResolutionCommand(Screen.width, Screen.height, value));

                    ScreenSettings screenSettings = Prefs.Screen.Get().Get();
                    // Uses the requested value, since Screen.fullScreen updates only after
                    // the resolution change applies.
                    screenSettings.IsWindowed = !value;
                    Prefs.Screen.Set(screenSettings);
                }
            }
        }
    }
