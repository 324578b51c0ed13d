// The start: does what the engine does for the boot scene and nothing more.
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using AsmodeeNet.Foundation;
using iron;
using iron.asmodee;
using iron.asmodee.analytics;
using iron.iap;
using iron.scenes;
using solnerex.core.account;
using solnerex.core.social;
using solnerex.iap.store;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;

namespace host
{
    public static class Program
    {
        /// <summary>
        /// The setting that names the folder the game keeps its data under.
        /// </summary>
        public const string HomeSetting = "IRON_HOME";

        public static int Main(string[] args)
        {
            // When IRON_HOME is unset, the home folder is "iron-host" under the system temp
            // folder. Data and cache then get separate subfolders of that home, and both are set
            // before any scene object is created.
            string home = Environment.GetEnvironmentVariable(HomeSetting) ?? Path.Combine(Path.GetTempPath(), "iron-host");
            Application.persistentDataPath = Path.Combine(home, "data", "SOLNEREX", "Iron");
            Application.temporaryCachePath = Path.Combine(home, "cache", "SOLNEREX", "Iron");

            CreateBootScene();
            // The return value of RunUntil is not used. The report below shows whatever state was
            // reached, whether or not both conditions held.
            Engine.RunUntil(() => SceneManager.GetActiveScene().name == SceneNames.Landing && Galaxy.Api.GalaxyInstance.User().SignedIn(), 3000);

            Console.WriteLine("Scene: " + SceneManager.GetActiveScene().name);
            // The analytics events are listed only when a CoreApplication instance exists, so the
            // report never reads through a missing instance.
            if (CoreApplication.HasInstance)
            {
                Console.WriteLine("Analytics events: " + string.Join(", ", CoreApplication.Instance.AnalyticsManager.Events.Select(e => e.Key)));
            }
            Console.WriteLine("Store sign-in: " + (Galaxy.Api.GalaxyInstance.User().SignedIn() ? "signed in" : "not signed in"));
            Console.WriteLine("Quit: " + (Application.HasQuit ? "exit code " + Application.ExitCode : "no"));
            // The process exits with the engine's quit code if the game quit, and 0 otherwise.
            return Application.HasQuit ? Application.ExitCode : 0;
        }

        /// <summary>
        /// The boot scene's objects, kept across scene loads as the boot scene keeps them.
        /// </summary>
        public static void CreateBootScene()
        {
            var core = new GameObject("CoreApplication");
            core.AddComponent<SOLNEREXCoreApplication>();
            core.AddComponent<ScreenDisplayAnalyticsManager>();
            core.AddComponent<MatchAnalyticsManager>();
            core.AddComponent<LobbyAnalyticsManager>();
            core.AddComponent<TableAnalyticsManager>();
            core.AddComponent<TutorialAnalyticsManager>();
            core.AddComponent<HubContentManager>();

            var store = new GameObject("Store");
            UnityEngine.Object.DontDestroyOnLoad(store);
            store.AddComponent<DirusProductProvider>();
            store.AddComponent<IronIAPStoreFactory>();
            var storeBehaviour = store.AddComponent<IronIAPStoreBehaviour>();
            var spinner = store.AddComponent<IAPPurchaseSpinner>();
            // The store's serialized purchase events show and hide the spinner, as the scene wires them.
            UnityEvent purchaseEvent(string field) => (UnityEvent)typeof(IAPStoreBehaviour).GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(storeBehaviour);
            // The fields are looked up on IAPStoreBehaviour, which declares them, because
            // reflection on a derived type does not find a base class's private fields. If a field
            // is missing, GetField returns null and the GetValue call on it throws.
            purchaseEvent("purchaseStarted").AddListener(spinner.Event_Show);
            purchaseEvent("purchaseEnded").AddListener(spinner.Event_Hide);

            // The GameInit object is kept across scene loads with its account and social
            // providers, which are added before IronGameInit on the same object.
            var boot = new GameObject("GameInit");
            UnityEngine.Object.DontDestroyOnLoad(boot);
            boot.AddComponent<AccountProvider>();
            boot.AddComponent<UnitySocialProvider>();
            boot.AddComponent<IronGameInit>();
        }
    }
}
