/*
 * Boots the game, both inside the test process and as a separate host process, and checks what a
 * boot leaves behind. It checks the analytics events and user properties, the signed-in social and
 * server services, and the saved locale and loaded strings. It also checks that error logs become
 * debug events, that a failed boot step quits with an error code, and that batch mode clears the
 * game's data and cache folders. Each test gets its own temporary home, and the constructor points
 * Unity's persistent and cache paths inside it, so the batch-mode tests can seed and inspect the
 * folders the host clears. Tests run one at a time because the engine, the core application and
 * these paths are shared static state.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using AsmodeeNet.Foundation;
using Canis.utils.localization;
using Firebase.Analytics;
using iron;
using iron.prefs;
using localization;
using solnerex.core.social;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Iron.Tests
{
    public class BootTests : EngineTest
    {
        /// <summary>
        /// A new folder name for every test instance, so no two tests share a home. The batch-mode
        /// tests pass this folder to the host and delete it at the end.
        /// </summary>
        private readonly string home = Path.Combine(Path.GetTempPath(), "iron-tests-" + Guid.NewGuid().ToString("N"));

        public BootTests()
        {
            // Data and cache live under separate branches of the home. The batch-mode tests check
            // that the host, given the same home, removes exactly these two folders.
            Application.persistentDataPath = Path.Combine(home, "data", "SOLNEREX", "Iron");
            Application.temporaryCachePath = Path.Combine(home, "cache", "SOLNEREX", "Iron");
        }

        /// <summary>
        /// Yields the values of every analytics event recorded under the given name, in the order
        /// the manager holds them. Other test classes reuse it, which is why it is internal and
        /// static.
        /// </summary>
        internal static IEnumerable<Dictionary<string, object>> events(string name) =>
            CoreApplication.Instance.AnalyticsManager.Events.Where(e => e.Key == name).Select(e => e.Value);

        [Fact]
        public void BootLoadsLandingAndSavesTheDeviceLocaleOnce()
        {
            // Set before the first boot, when no locale is saved yet, so the device language
            // decides the locale.
            Application.systemLanguage = SystemLanguage.French;
            LandingTests.Boot();

            Assert.False(Application.HasQuit);
            // Exactly one boot event is expected, and exactly one screen display, which must be
            // the title screen.
            Assert.Single(events("APP_BOOT"));
            Assert.Equal("title", events("SCREEN_DISPLAY").Single()["name"]);
            Assert.Equal("1290", CoreApplication.Instance.AnalyticsManager.UserProperties["version_build"]);
            // The analytics SDK answers on a worker thread, as the real one does.
            Assert.True(System.Threading.SpinWait.SpinUntil(() => FirebaseAnalytics.AnalyticsCollectionEnabled, 5000));
            // The social provider has initialised and the server authentication already holds a
            // player by the end of the boot.
            Assert.True(UnityEngine.Object.FindObjectOfType<UnitySocialProvider>().Initialized);
            Assert.NotNull(CoreApplication.Instance.ScalableServerManager.AuthenticationWorkflow.AuthenticatedPlayer);
            // The device's language is saved and its strings loaded.
            Assert.Equal(TextLocalization.Locale.fr_FR, Prefs.SavedLocale.Get());
            // The French strings are loaded. A key with no translation comes back as the key
            // itself, not as an empty string or an error.
            Assert.Equal("Oui", L.LT("generic.yes"));
            Assert.Equal("missing.key", L.LT("missing.key"));

            // A later boot keeps the saved locale, whatever the device's language.
            Engine.Reset();
            // A German device on the second boot: the French locale saved by the first boot must
            // still win.
            Application.systemLanguage = SystemLanguage.German;
            LandingTests.Boot();
            Assert.Equal(TextLocalization.Locale.fr_FR, Prefs.SavedLocale.Get());
        }

        [Fact]
        public void ErrorLogsBecomeDebugEventsButAnalyticsErrorsDoNot()
        {
            LandingTests.Boot();

            // The first message carries the analytics error prefix and must not become an event.
            // Only the second one should turn into a DEBUG event.
            UnityEngine.Debug.LogError("LogEvent Error: dropped");
            UnityEngine.Debug.LogError("Something broke");
            Engine.Step();
            Engine.Step();

            // Single also proves that the analytics error was dropped rather than reported.
            var debug = events("DEBUG").Single();
            Assert.Equal("Something broke", debug["message_content"]);
            Assert.Equal("Error", debug["message_type"]);
            // The event records the screen that was showing when the error was logged.
            Assert.Equal("Landing", debug["screen_current"]);
        }

        [Fact]
        public void BootQuitsWithErrorCodeWhenAStepFails()
        {
            // No analytics manager in the scene: initGame cannot find it.
            new GameObject("CoreApplication").AddComponent<iron.asmodee.SOLNEREXCoreApplication>();
            // Only the core application and the game init are built. With no analytics manager in
            // the scene, the init step fails, and that failure must end in a quit with exit code
            // 1.
            new GameObject("GameInit").AddComponent<IronGameInit>();

            // The condition never holds, so the boot gets all 500 frames to fail and quit.
            Engine.RunUntil(() => false, 500);

            Assert.True(Application.HasQuit);
            Assert.Equal(1, Application.ExitCode);
        }

        [Fact]
        public void BatchModeRemovesPrefsLocaleDatabaseAndDataFolders()
        {
            string data = Path.Combine(home, "data", "SOLNEREX", "Iron");
            string cache = Path.Combine(home, "cache", "SOLNEREX", "Iron");
            // Seeds one of each kind of file the batch run must remove: prefs, the localization
            // database, a saved game in a subfolder, and a cache file.
            Directory.CreateDirectory(Path.Combine(data, "savedGames"));
            Directory.CreateDirectory(cache);
            File.WriteAllText(Path.Combine(data, "PlayerPrefs.txt"), "int\ttutorialProgress\t3\n");
            File.WriteAllText(Path.Combine(data, "LocalizationDB.db"), "");
            File.WriteAllText(Path.Combine(data, "savedGames", "Skirmish.json"), "{}");
            File.WriteAllText(Path.Combine(cache, "cached.bin"), "");

            // Runs the host as its own process with -batchmode. Standard output is captured so the
            // quit message can be checked.
            var start = new ProcessStartInfo("dotnet", new[] { Path.Combine(AppContext.BaseDirectory, "Host.dll"), "-batchmode" })
            {
                RedirectStandardOutput = true
            };
            // The host finds this test's home through this environment setting, so it works on the
            // seeded folders.
            start.Environment[host.Program.HomeSetting] = home;
            using Process process = Process.Start(start);
            // Output is read to the end before waiting for exit, so a full output pipe cannot
            // stall the child process.
            string output = process.StandardOutput.ReadToEnd();
            process.WaitForExit();

            Assert.Equal(0, process.ExitCode);
            Assert.Contains("Quit: exit code 0", output);
            // Only this game's folders were inside the company folders, so both company folders
            // are removed. Home itself stays.
            Assert.False(Directory.Exists(Path.Combine(home, "data", "SOLNEREX")));
            Assert.False(Directory.Exists(Path.Combine(home, "cache", "SOLNEREX")));
            Assert.True(Directory.Exists(home));
            // The host leaves home in place, so the test removes it.
            Directory.Delete(home, true);
        }

        // Another game of the same company keeps its data and cache folders beside this game's.
        [Fact]
        public void BatchModeKeepsTheCompanyFoldersOfOtherGames()
        {
            string[] others = { Path.Combine(home, "data", "SOLNEREX", "Other"), Path.Combine(home, "cache", "SOLNEREX", "Other") };
            // Creates this game's folders next to those of another game under the same company
            // folder, in both data and cache.
            foreach (string other in others.Append(Application.persistentDataPath).Append(Application.temporaryCachePath))
            {
                Directory.CreateDirectory(other);
            }

            var start = new ProcessStartInfo("dotnet", new[] { Path.Combine(AppContext.BaseDirectory, "Host.dll"), "-batchmode" });
            start.Environment[host.Program.HomeSetting] = home;
            using (Process process = Process.Start(start))
            {
                process.WaitForExit();
                Assert.Equal(0, process.ExitCode);
            }

            // Both of this game's folders are gone after the batch run.
            Assert.False(Directory.Exists(Application.persistentDataPath) || Directory.Exists(Application.temporaryCachePath));
            // The other game's folders survive. The folder path is passed as the failure message,
            // so a failure names the missing folder.
            Assert.All(others, other => Assert.True(Directory.Exists(other), other));
            Directory.Delete(home, true);
        }
    }
}
