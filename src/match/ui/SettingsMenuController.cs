/*
 * Each Event_ToggleSettings call flips the settings menu GameObject between active and inactive,
 * based on its own activeSelf.
 */
using solnerex.core;
using UnityEngine;

namespace iron.match.ui {
    public class SettingsMenuController : MonoBehaviour {
        [SerializeField] private GameObject settingsMenu;

        public void Event_ToggleSettings() {
            settingsMenu.SetActive(!settingsMenu.activeSelf);
        }
    }
}
