    /*
     * Shows the quality levels in a TMP_Dropdown with localized labels and applies the player's
     * choice. On first enable it fills the options from qualityNames, looking each up under
     * settings.quality.<name>, so the defaults give settings.quality.low and
     * settings.quality.high. Every enable then selects the current QualitySettings level. Option
     * indices double as quality level indices, so qualityNames must follow the order of the
     * quality levels.
     */
    using System.Collections.Generic;
    using Canis.utils.localization;
    using TMPro;
    using UnityEngine;
    using UnityEngine.UI;

    namespace iron.ui
    {
        public class IronQualityDropdown : MonoBehaviour
        {
            [SerializeField]
            private string[] qualityNames = { "low", "high" };

            private TMP_Dropdown qualityDropdown;
            private bool initialized = false;

            void Awake()
            {
                qualityDropdown = GetComponent<TMP_Dropdown>();
            }

            void OnEnable()
            {
                if(!initialized)
                {
                    qualityDropdown.ClearOptions();
                    qualityDropdown.AddOptions(getQualityLevels());
                    initialized = true;
                }

                if(qualityDropdown != null)
                {
                    qualityDropdown.value = QualitySettings.GetQualityLevel();
                }
            }

            private List<string> getQualityLevels()
            {
                string localizationPrefix = "settings.quality.";
                List<string> qualityNamesLocal = new List<string>();
                for(int qualityIndex = 0; qualityIndex < qualityNames.Length; ++qualityIndex)
                {
                    qualityNamesLocal.Add(L.LT(localizationPrefix + qualityNames[qualityIndex]));
                }

                return qualityNamesLocal;
            }

            /// <summary>
            /// Acts only on a real change. When QualityUtil.Apply returns false the dropdown
            /// reverts to the current level. If this method is bound to onValueChanged, that revert
            /// re-enters it with the unchanged level and does nothing more.
            /// </summary>
            public void Event_ValueChanged(int value)
            {
                int currentLevel = QualitySettings.GetQualityLevel();
                if(value != currentLevel)
                {
                    if(QualityUtil.Apply(value, true))
                    {
                        qualityDropdown.value = value;
                        return;
                    }

                    qualityDropdown.value = currentLevel;
                }
            }
        }
    }
