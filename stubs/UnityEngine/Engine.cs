// Stand-in for the Unity engine (UnityEngine): Engine, the frame loop a host or test drives, and Time.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    // Not in Unity: the player loop, driven explicitly.
    public static class Engine
    {
        internal static readonly List<GameObject> gameObjects = new List<GameObject>();
        internal static readonly List<Component> components = new List<Component>();
        internal static bool inStep;

        // One frame: Starts, trigger messages, Updates, coroutines, LateUpdates, then time advances.
        public static void Step()
        {
            inStep = true;
            try
            {
                RunFrame();
            }
            finally
            {
                inStep = false;
            }
            Time.EngineAdvance();
        }

        private static void RunFrame()
        {
            MonoBehaviour[] behaviours = components.OfType<MonoBehaviour>().ToArray();
            foreach (var behaviour in behaviours)
            {
                if (!behaviour.started && behaviour.awoken && behaviour.isActiveAndEnabled)
                {
                    behaviour.started = true;
                    if (behaviour.EngineCall("Start") is System.Collections.IEnumerator routine)
                    {
                        behaviour.StartCoroutine(routine);
                    }
                }
            }
            Triggers.EngineStep();
            foreach (var behaviour in behaviours)
            {
                if (behaviour.started && behaviour.isActiveAndEnabled)
                {
                    behaviour.EngineCall("Update");
                }
            }
            CoroutineRunner.AdvanceAll();
            foreach (var behaviour in behaviours)
            {
                if (behaviour.started && behaviour.isActiveAndEnabled)
                {
                    behaviour.EngineCall("LateUpdate");
                }
            }
        }

        public static bool RunUntil(Func<bool> done, int maxFrames = 10000)
        {
            for (int frame = 0; frame < maxFrames && !done() && !Application.HasQuit; frame++)
            {
                Step();
            }
            return done();
        }

        // Destroys every object (OnDisable and OnDestroy run, so nothing stays subscribed to the game's static events),
        // then forgets every coroutine, scene, quit state and cached PlayerPrefs.
        public static void Reset()
        {
            foreach (var root in gameObjects.Where(go => go.transform.parent is null).ToArray())
            {
                root.EngineDestroy();
            }
            foreach (var component in components)
            {
                component.destroyed = true;
            }
            foreach (var gameObject in gameObjects)
            {
                gameObject.destroyed = true;
            }
            components.Clear();
            gameObjects.Clear();
            CoroutineRunner.all.Clear();
            Time.EngineReset();
            SceneManagement.SceneManager.EngineReset();
            Application.EngineReset();
            PlayerPrefs.EngineReset();
            Input.EngineReset();
            global::AudioController.EngineReset();
            Resources.EngineReset();
            Triggers.EngineReset();
        }
    }

    public static class Time
    {
        private const float FrameLength = 1f / 60f;

        private static double elapsed;

        public static float time => (float)elapsed;

        /// <summary>
        /// Counts frames at 60 per second and ignores timeScale, whereas Unity's value is real time
        /// since startup; after 120 Steps it is 2.
        /// </summary>
        public static float unscaledTime => (float)(frameCount / 60.0);

        public static float timeScale { get; set; } = 1f;

        /// <summary>
        /// A fixed 1/60 s times timeScale (about 0.00833 at timeScale 0.5), whereas Unity's value
        /// is the measured length of the last frame.
        /// </summary>
        public static float deltaTime => FrameLength * timeScale;

        public static int frameCount { get; private set; }

        internal static void EngineAdvance()
        {
            frameCount++;
            elapsed += (double)timeScale / 60.0;
        }

        internal static void EngineReset()
        {
            frameCount = 0;
            elapsed = 0.0;
            timeScale = 1f;
        }
    }
}
