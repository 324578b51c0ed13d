    /*
     * Lists fullscreen resolutions in a TMP_Dropdown and changes the screen size when one is
     * picked. OnEnable clears the options and rebuilds them from ScreenResolution.FullScreens
     * filtered by ScreenResolutionUtil.DefaultFilterWithNative, with labels such as 1920 x 1080.
     * The resolutions list keeps the same order as the options, so a dropdown index picks the
     * matching entry. PostScreenResize re-selects the entry for the current screen size after
     * every resize and at enable.
     */
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Linq;
    using TMPro;
    using UnityEngine;
    using UnityEngine.UI;
    using solnerex.core.commands;
    using solnerex.core.settings.playerPrefs.definitions;
    using solnerex.core.video.settings;
    using iron.prefs;

    namespace iron.ui
    {
        [RequireComponent(typeof(TMP_Dropdown))]
        public class IronResolutionDropdown : MonoBehaviour, IScreenResizeHandler
        {
            private TMP_Dropdown resolutionDropdown;
            private List<ScreenResolution> resolutions;
            private bool initialized = false;

            void Awake()
            {
                resolutionDropdown = GetComponent<TMP_Dropdown>();
            }

            void OnEnable()
            {
                if (!initialized)
                {
                    resolutionDropdown.ClearOptions();
                    resolutions = new List<ScreenResolution>(ScreenResolution.FullScreens.Where(ScreenResolutionUtil.DefaultFilterWithNative));
                    List<string> stringResolutions = new List<string>();
                    foreach(ScreenResolution resolution in resolutions)
                    {
                        stringResolutions.Add(string.Format("{0} x {1}", resolution.Width, resolution.Height));
                    }

                    resolutionDropdown.AddOptions(stringResolutions);
                }

                // When the current size is not in the filtered list, the selection is left as it is.
                PostScreenResize();
            }

            /// <summary>
            /// Out-of-range indices are ignored. A SetResolutionCommand keeping the current
            /// fullscreen mode is sent only when the size differs, so the selection set by
            /// PostScreenResize triggers no further resize.
            /// </summary>
            public void Event_ValueChanged(int value)
            {
                if(value < 0 || value >= resolutions.Count)
                {
                    return;
                }

                ScreenResolution resolution = resolutions[value];
                if(resolution.Width != Screen.width || resolution.Height != Screen.height)
                {
                    CommandUtil.Execute(new SetResolutionCommand(resolution.Width, resolution.Height, Screen.fullScreen));
                }
            }

            /// <summary>
            /// Nothing has to happen before a resize, so the coroutine ends at once.
            /// </summary>
            public IEnumerator PreScreenResize()
            {
                yield break;
            }

            public void PostScreenResize()
            {
                // The match relies on how ScreenResolution defines equality against a newly built
                // value with the current width and height.
                int currentIndex = resolutions.IndexOf(new ScreenResolution(Screen.width, Screen.height));
                if (currentIndex >= 0)
                {
                    resolutionDropdown.value = currentIndex;
                }
            }
        }
    }
