// Stand-in for the Unity engine (UnityEngine): SceneManagement (Scene, SceneManager, empty scenes only).
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Events;

namespace UnityEngine.SceneManagement
{
    public struct Scene : IEquatable<Scene>
    {
        private readonly string sceneName;
        private readonly int sceneHandle;
        private readonly int sceneBuildIndex;

        internal Scene(string name, int handle, int buildIndex)
        {
            sceneName = name;
            sceneHandle = handle;
            sceneBuildIndex = buildIndex;
        }

        public string name => sceneName;

        public int handle => sceneHandle;

        public int buildIndex => sceneBuildIndex;

        public bool isLoaded => SceneManager.IsLoaded(this);

        public bool IsValid()
        {
            return sceneHandle != 0;
        }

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

    public enum LoadSceneMode
    {
        Single,
        Additive
    }

    public static class SceneManager
    {
        private static readonly List<Scene> loaded = new List<Scene>();
        private static readonly List<(string name, LoadSceneMode mode, AsyncOperation operation)> pending = new List<(string, LoadSceneMode, AsyncOperation)>();
        // No build settings exist: a scene name gets the next build index the first time it is loaded.
        private static readonly List<string> buildNames = new List<string>();
        private static int nextHandle;
        private static Scene active;

        static SceneManager()
        {
            EngineReset();
        }

        public static event UnityAction<Scene, LoadSceneMode> sceneLoaded;

        // Unity's count leaves out the DontDestroyOnLoad scene.
        public static int sceneCount => loaded.Count;

        internal static Scene DontDestroyScene { get; private set; }

        public static Scene GetActiveScene()
        {
            return active;
        }

        public static void LoadScene(string name)
        {
            LoadScene(name, LoadSceneMode.Single);
        }

        public static void LoadScene(string name, LoadSceneMode mode)
        {
            Scene scene = NewScene(name);
            if (mode == LoadSceneMode.Single)
            {
                GameObject[] roots = Engine.gameObjects
                    .Where(go => go.transform.parentField is null && !go.isTemplate && go.sceneField != DontDestroyScene)
                    .ToArray();
                loaded.Clear();
                loaded.Add(scene);
                active = scene;
                foreach (var root in roots)
                {
                    root.EngineDestroy();
                }
            }
            else
            {
                loaded.Add(scene);
            }
            sceneLoaded?.Invoke(scene, mode);
        }

        public static AsyncOperation LoadSceneAsync(string name)
        {
            return LoadSceneAsync(name, LoadSceneMode.Single);
        }

        // Takes effect at the next Engine.Step (once allowSceneActivation is true).
        public static AsyncOperation LoadSceneAsync(string name, LoadSceneMode mode)
        {
            var operation = new AsyncOperation();
            pending.Add((name, mode, operation));
            return operation;
        }

        internal static bool IsLoaded(Scene scene)
        {
            return scene == DontDestroyScene || loaded.Contains(scene);
        }

        // Loads the queued scenes in order, stopping at one whose activation is held back.
        internal static void EngineProcessPending()
        {
            while (pending.Count > 0)
            {
                var (name, mode, operation) = pending[0];
                if (!operation.allowSceneActivation)
                {
                    operation.progress = 0.9f;
                    return;
                }
                pending.RemoveAt(0);
                LoadScene(name, mode);
                operation.progress = 1f;
                operation.isDone = true;
            }
        }

        internal static void EngineReset()
        {
            loaded.Clear();
            pending.Clear();
            DontDestroyScene = new Scene("DontDestroyOnLoad", ++nextHandle, -1);
            active = NewScene("Boot");
            loaded.Add(active);
        }

        private static Scene NewScene(string name)
        {
            if (!buildNames.Contains(name))
            {
                buildNames.Add(name);
            }
            return new Scene(name, ++nextHandle, buildNames.IndexOf(name));
        }
    }
}
