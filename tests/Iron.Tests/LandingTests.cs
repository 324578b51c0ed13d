/*
 * Drives the landing scene's components on a booted engine and checks what each one fires, opens
 * or shows. Boot builds the start scene and steps the engine until the landing is active with a
 * signed-in user. Add creates a component while its object is inactive, so the test can set
 * private fields through Set before the component's wake-up methods run. counted wraps a counting
 * action in a UnityEvent, so a test can count how often a component fires its success. The engine
 * resets around each test, so tests share no other state.
 */
using System;
using System.IO;
using System.Linq;
using AsmodeeNet.Foundation;
using AsmodeeNet.Network.RestApi;
using AsmodeeNet.UserInterface;
using AsmodeeNet.UserInterface.CrossPromo;
using iron.asmodee;
using iron.client.prompt;
using iron.client.prompt.behaviours;
using iron.landing;
using iron.scenes;
using iron.util;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using Xunit;
using static Iron.Tests.PromptTests;

namespace Iron.Tests
{
    public class LandingTests : EngineTest
    {
        // The program's start, run until it shows the landing signed in; what the account holds may be set up before it signs in.
        internal static void Boot(Action beforeSignIn = null)
        {
            host.Program.CreateBootScene();
            // The playmat scene holds the HUD.
            CoreApplication.Instance.SceneTransitionManager.SceneDidLoad += scene => { if (scene.name == SceneNames.Playmat) MatchTests.hud(); };
            // Runs before RunUntil steps the engine, so anything it sets up on the account is in
            // place before the sign-in condition can be met.
            beforeSignIn?.Invoke();
            // RunUntil returns whether the condition came true, so the test fails if the landing
            // never becomes active with a signed-in user.
            Assert.True(Engine.RunUntil(() => SceneManager.GetActiveScene().name == "Landing" && Galaxy.Api.GalaxyInstance.User().SignedIn()));
        }

        // A component on a new object, its fields wired as the scene holds them before it wakes.
        internal static T Add<T>(string name, Transform parent = null, Action<T> wire = null) where T : Component
        {
            var gameObject = Child(name, parent);
            // The object stays inactive while the component is added, so Unity holds back Awake
            // and OnEnable until SetActive(true) below.
            gameObject.SetActive(false);
            T component = gameObject.AddComponent<T>();
            wire?.Invoke(component);
            // Activating the object runs the component's wake-up with the wired fields already
            // set.
            gameObject.SetActive(true);
            return component;
        }

        // Logs out through the hub's account page.
        internal static void LogOut()
        {
            // The page is added to the hub before LogOut is called on it.
            var account = new UserAccountContent();
            CoreApplication.Instance.CommunityHub.AddContent(account);
            account.LogOut();
        }

        /// <summary>
        /// Returns a new UnityEvent whose only listener runs onFire. A test sets it as a
        /// component's event field, so each firing of that field runs onFire once.
        /// </summary>
        private static UnityEvent counted(Action onFire)
        {
            var onSuccess = new UnityEvent();
            onSuccess.AddListener(() => onFire());
            return onSuccess;
        }

        [Fact]
        public void LandingButtonsGoOnOnceSignedInAndOpenWhatTheyName()
        {
            Boot();
            int lobby = 0, leaderboards = 0, login = 0;
            // Each button is built with a counting success event and clicked once.
            Add<EnterLobbyButton>("Lobby", null, b => Set(b, "onSuccessEvent", counted(() => lobby++))).Event_TryEnterLobby();
            Add<LeaderboardsButton>("Leaderboards", null, b => Set(b, "onSuccessEvent", counted(() => leaderboards++))).Event_TryEnterLeaderboards();
            Add<RequireLoginButton>("Login", null, b => Set(b, "onSuccessEvent", counted(() => login++))).Event_TryLogin();
            Add<AsmodeeSupportButton>("Support", null, b => Set(b, "supportUrl", "https://support.example/iron")).Event_OpenSupportPage();
            var label = new GameObject("Label").AddComponent<TextMeshProUGUI>();
            var tile = Add<TileContainer>("Tile");
            Add<MoreGamesAsmodeeLocalizer>("MoreGames", null, m => { Set(m, "tileContainer", tile); Set(m, "labelText", label); });
            // One step for the localizer to wake, before the tile is given a product.
            Engine.Step();
            // The product is set after the localizer woke. With status AVAILABLE, the label must
            // read Play now after the next step.
            tile.Product = new ShowcaseProduct { Status = ProductStatus.AVAILABLE, ShopDigitalUrl = "https://shop.example" };
            Engine.Step();

            // Each button asks twice, and only the first answer that comes back signed in goes on.
            Assert.Equal(1, lobby);
            Assert.Equal(1, leaderboards);
            Assert.Equal(1, login);
            // OpenedURLs records each opened address, and the last one must be the support address
            // wired above.
            Assert.Equal("https://support.example/iron", Application.OpenedURLs.Last());
            Assert.Equal("Play now", label.text);
        }

        // The Enter Lobby button asks twice, but its success fires once: the Lobby loads once.
        [Fact]
        public void OneClickOnEnterLobbyLoadsTheLobbyOnce()
        {
            Boot();
            var change = Add<ChangeSceneEvents>("Buttons");
            int loads = 0;
            // Counts only loads of the Lobby scene, so other scene changes leave the count alone.
            CoreApplication.Instance.SceneTransitionManager.SceneDidLoad += scene => loads += scene.name == SceneNames.Lobby ? 1 : 0;

            Add<EnterLobbyButton>("Lobby", null, b => Set(b, "onSuccessEvent", counted(() => change.Event_ChangeScene(SceneNames.Lobby)))).Event_TryEnterLobby();
            // The condition is never true, so the engine runs all 120 steps, giving any second
            // load time to happen.
            Engine.RunUntil(() => false, 120);

            Assert.Equal(1, loads);
        }

        [Fact]
        public void ANewGameOverASaveDeletesItAfterAskingAndWithoutASaveStartsAtOnce()
        {
            // No boot is needed here. The test writes a save file at the scenario's own path so
            // the modal finds a save when it wakes.
            GenericPrompter prompter = Prompter();
            string save = IronPaths.GetGamePath("Skirmish");
            Directory.CreateDirectory(Path.GetDirectoryName(save));
            File.WriteAllText(save, "{}");
            int started = 0, continued = 0;
            var icon = new GameObject("ContinueIcon");
            SkirmishSavedGameModal modal = Add<SkirmishSavedGameModal>("Modal", null, m =>
            {
                Set(m, "scenarioID", "Skirmish");
                Set(m, "continueIcon", icon);
                Set(m, "startNewGameEvent", counted(() => started++));
                Set(m, "continueSavedGameEvent", counted(() => continued++));
            });
            // The continue icon is shown on wake because the save file exists.
            Assert.True(icon.activeSelf);

            modal.Event_ShowPrompt();
            Assert.True(Engine.RunUntil(() => Shown<TMP_Text>(prompter)?.text == "pve.create.continuesavedgame", 100));
            // Choice 0 picks a new game: started counts up, continued stays at zero and the save
            // is deleted.
            Shown<GenericPromptBehaviour>(prompter).Event_Resolve(0);

            Assert.Equal(1, started);
            Assert.Equal(0, continued);
            Assert.False(File.Exists(save));
            // Cycling the object reruns its enable step, which now finds no save and hides the
            // icon.
            modal.gameObject.SetActive(false);
            modal.gameObject.SetActive(true);
            Assert.False(icon.activeSelf);
            modal.Event_ShowPrompt();
            // With no save left, ShowPrompt starts the game at once without a prompt, so started
            // reaches 2.
            Assert.Equal(2, started);
        }

        [Fact]
        public void TheHubHoldsTheLoginBannerOnLandingOnlyAndALogoutReachesTheListener()
        {
            Boot();
            var hub = CoreApplication.Instance.CommunityHub;
            int loggedOut = 0;
            Add<UserLogoutListener>("Logout", null, l => Set(l, "onLoggedOut", counted(() => loggedOut++)));

            // After boot, the hub holds exactly one login banner. Selecting its account adds
            // exactly one account page.
            hub.CommunityHubContents.OfType<LoginBannerContent>().Single().SelectAccount();
            UserAccountContent account = hub.CommunityHubContents.OfType<UserAccountContent>().Single();
            account.LogOut();

            // The logout must reach the listener once and leave no authenticated player.
            Assert.Equal(1, loggedOut);
            Assert.Null(CoreApplication.Instance.ScalableServerManager.AuthenticationWorkflow.AuthenticatedPlayer);
            // A fading transition of zero seconds to the Lobby. Once the Lobby is active, the hub
            // must hold no content.
            CoreApplication.Instance.SceneTransitionManager.DisplayScene(SceneNames.Lobby, AsmodeeNet.Foundation.SceneTransitionManager.TransitionType.Fading, 0f);
            Assert.True(Engine.RunUntil(() => SceneManager.GetActiveScene().name == SceneNames.Lobby, 100));
            Assert.Empty(hub.CommunityHubContents);
        }
    }
}
