// Stand-in for the publisher SDK (AsmodeeNet): scene changes behind a transition.
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace AsmodeeNet.Foundation
{
    public class SceneTransitionManager
    {
        public enum TransitionType
        {
            Fading,
            FADE_TO_BLACK,
            CROSSFADE,
            CrossFade = CROSSFADE,
            CROSSFADE_POP,
            LyNoLy
        }

        public event Action<Scene> SceneDidLoad;

        public event Action<Scene> SceneDidUnload;

        private readonly MonoBehaviour host;

        public SceneTransitionManager(MonoBehaviour host)
        {
            this.host = host;
        }

        /// <summary>
        /// Loads the scene once the transition has run for its duration, then raises SceneDidLoad. The current scene is
        /// loaded again only when forced. A change asked while a transition runs is dropped.
        /// </summary>
        public void DisplayScene(string sceneName, TransitionType transitionType, float duration = 1f, bool forceReload = false)
        {
            if (!IsTransitioning && (forceReload || !IsCurrentScene(sceneName)))
            {
                IsTransitioning = true;
                host.StartCoroutine(transition(sceneName, duration));
            }
        }

        // True from DisplayScene until the scene has loaded.
        public bool IsTransitioning { get; private set; }

        public bool IsCurrentScene(string sceneName)
        {
            return SceneManager.GetActiveScene().name == sceneName;
        }

        private IEnumerator transition(string sceneName, float duration)
        {
            yield return new WaitForSeconds(duration / 2);
            Scene unloaded = SceneManager.GetActiveScene();
            SceneManager.LoadScene(sceneName);
            SceneDidUnload?.Invoke(unloaded);
            IsTransitioning = false;
            Debug.Log("[SceneTransitionManager] Scene loaded: " + sceneName);
            SceneDidLoad?.Invoke(SceneManager.GetActiveScene());
        }
    }
}
