/*
 * Destroys its game object when one of the configured scenes loads. It waits for the core
 * application to exist, subscribes to its scene-loaded event, and unsubscribes before destroying
 * itself.
 */
using System.Collections;
using System.Linq;
using AsmodeeNet.Foundation;
using UnityEngine;

namespace iron.util
{
    public class DestroyOnSceneLoaded : MonoBehaviour
    {
        [SerializeField]
        string[] sceneNames;
        
        IEnumerator Start()
        {
            // Waits a frame at a time, because the scene manager is reached through the instance.
            while(!CoreApplication.HasInstance)
            {
                yield return null;
            }
            
            CoreApplication.Instance.SceneTransitionManager.SceneDidLoad += onSceneLoaded;
        }
        
        void onSceneLoaded(UnityEngine.SceneManagement.Scene scene)
        {
            if(sceneNames.Contains(scene.name))
            {
                // Unsubscribed first so the manager holds no handler on the destroyed component.
                CoreApplication.Instance.SceneTransitionManager.SceneDidLoad -= onSceneLoaded;
                Destroy(gameObject);
            }
        }
    }
}
