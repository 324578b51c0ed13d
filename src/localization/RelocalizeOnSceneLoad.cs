/*
 * While enabled, sets the localizer's LocKey from the serialized locKey after every scene load.
 * The value is assigned even when it has not changed.
 */
using AsmodeeNet.Foundation;
using localization;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace iron.localization
{
    public class RelocalizeOnSceneLoad : MonoBehaviour
    {
        [SerializeField] private TMPLocalizer localizer;
        [SerializeField] private string locKey;
        
        private void OnEnable()
        {
            CoreApplication.Instance.SceneTransitionManager.SceneDidLoad += onSceneLoaded;
        }

        private void OnDisable()
        {
            // Unsubscribing on disable stops a disabled or destroyed component from being called
            // on later scene loads.
            CoreApplication.Instance.SceneTransitionManager.SceneDidLoad -= onSceneLoaded;
        }

        private void onSceneLoaded(Scene scene)
        {
            localizer.LocKey = locKey;
        }
    }
}
