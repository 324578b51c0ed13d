// Stand-in for the Unity engine (UnityEngine): SceneManagement (Scene, SceneManager, empty scenes only).
using System;
using System.Linq;

namespace UnityEngine.SceneManagement
{
    public struct Scene : IEquatable<Scene>
    {
        private readonly string sceneName;
        private readonly int sceneHandle;

        internal Scene(string name, int handle)
        {
            sceneName = name;
            sceneHandle = handle;
        }

        public string name => sceneName;

        public bool Equals(Scene other)
        {
            return sceneHandle == other.sceneHandle && sceneName == other.sceneName;
        }

        public override bool Equals(object other)
        {
            return other is Scene scene && Equals(scene);
        }

        public override int GetHashCode()
        {
            return sceneHandle;
        }

        public static bool operator ==(Scene a, Scene b)
        {
            return a.Equals(b);
        }

        public static bool operator !=(Scene a, Scene b)
        {
            return !a.Equals(b);
        }
    }

    public static class SceneManager
    {
        private static int nextHandle;
        private static Scene active;

        static SceneManager()
        {
            EngineReset();
        }

        internal static Scene DontDestroyScene { get; private set; }

        public static Scene GetActiveScene()
        {
            return active;
        }

        // Replaces the active scene, destroying every object not kept by DontDestroyOnLoad.
        public static void LoadScene(string name)
        {
            // Unity loads the scene in the next frame and logs an error for a name not in the
            // build; this stub switches scenes and destroys the old objects at once, and accepts
            // any name as a new empty scene.
            Scene scene = NewScene(name);
            GameObject[] roots = Engine.gameObjects
                .Where(go => go.transform.parent is null && !go.isAsset && go.sceneField != DontDestroyScene)
                .ToArray();
            active = scene;
            foreach (var root in roots)
            {
                root.EngineDestroy();
            }
        }

        internal static void EngineReset()
        {
            DontDestroyScene = new Scene("DontDestroyOnLoad", ++nextHandle);
            active = NewScene("Boot");
        }

        private static Scene NewScene(string name)
        {
            return new Scene(name, ++nextHandle);
        }
    }
}
