/*
 * Shows the player's rank text and karma pips from a PlayerLevelComponent model. It redraws
 * whenever the subscriber base calls dirtyUpdate, and again each time the landing scene finishes
 * loading. The scene-load handler is attached in onEnable and detached in onDisable, so a disabled
 * renderer ignores scene loads.
 */
using System;
using AsmodeeNet.Foundation;
using iron.match.util;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace iron.asmodee {
    public class PlayerLevelRenderer : VersionedSubscriber<PlayerLevelComponent>{
        [SerializeField] 
        private TMP_Text rankText;

        [SerializeField] 
        private GameObject[] karmaPips;

        protected override void onEnable() {
            base.onEnable();
            CoreApplication.Instance.SceneTransitionManager.SceneDidLoad += onSceneLoaded;
        }

        protected override void onDisable() {
            base.onDisable();
            CoreApplication.Instance.SceneTransitionManager.SceneDidLoad -= onSceneLoaded;
        }

        private void onSceneLoaded(Scene scene) {
            if (scene.name == scenes.SceneNames.Landing) {
                dirtyUpdate();
            }
        }

        /// <summary>
        /// A rank score of exactly zero shows empty text. Any other score is truncated toward zero
        /// and passed to the "generic.rank" template, so 1523.9 shows as 1523.
        /// </summary>
        protected override void dirtyUpdate() {
            // Rank
            if (this.model.RankScore == 0d) {
                rankText.text = string.Empty;
            }
            else {
                rankText.text = Canis.utils.localization.L.LT("generic.rank", new object[] {Math.Truncate(this.model.RankScore)});
            }

            // Karma
            if (this.model.Authenticated == false) {
                // When the model is not authenticated, every pip is hidden, whatever Karma holds.
                for (int i = 0; i < karmaPips.Length; i++) {
                    karmaPips[i].SetActive(false);
                }
            }
            else {
                int numPips = RankUtil.ConvertKarmaToPipAmount(this.model.Karma);
                for (int i = 0; i < karmaPips.Length; i++) {
                    // Pip i lights when numPips >= i + 1. With 3 pips and five objects, indices 0
                    // to 2 show and 3 to 4 hide; zero or a negative count hides them all.
                    karmaPips[i].SetActive(numPips >= i + 1);
                }
            }
        }
    }
}
