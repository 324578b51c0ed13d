using UnityEngine;

namespace iron.landing
{
    /// <summary>
    /// Shows continueIcon when a save exists, replacing the base animator update without calling
    /// it.
    /// </summary>
    public class SkirmishSavedGameModal : ContinueSavedGameModal
    {
        [SerializeField] private GameObject continueIcon;

        protected override void showContinue()
        {
            continueIcon.SetActive(hasSavedGame);
        }
    }
}
