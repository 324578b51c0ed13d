/*
 * Tests menu and front-end behaviours in the engine harness: the quit confirmation, the splash and
 * expansion-file scenes, moving to the lobby, progression unlocks, and the more-games and rules
 * buttons. Each test builds its components on fresh objects and fills their serialized fields with
 * Set from PromptTests. Several objects are built while inactive and then activated, so that their
 * enable-time logic sees the fields already set.
 */
using System;
using System.Linq;
using AsmodeeNet.Foundation;
using boardgames.obb;
using Canis.utils.localization;
using gamelib.ui;
using iron.asmodee.analytics;
using iron.client.prompt;
using iron.client.prompt.behaviours;
using iron.prefs;
using iron.scenes;
using iron.ui;
using localization;
using solnerex.core.client;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using static Iron.Tests.PromptTests;

namespace Iron.Tests
{
    public class MenuTests : EngineTest
    {
        [Fact]
        public void QuittingAsksFirstAndQuitsOnYes()
        {
            GenericPrompter prompter = Prompter();
            var modal = new GameObject("Quit", typeof(ExitApplicationControl)).AddComponent<QuitConfirmationModal>();

            modal.Event_ShowModal();
            // Showing the modal twice still leaves exactly one prompt, as asserted below.
            modal.Event_ShowModal();
            Engine.RunUntil(() => false, 5);
            Assert.Single(prompter.GetComponentsInChildren<GenericPromptBehaviour>());
            Assert.Equal(L.LT("prompts.quit.confirmation"), Shown<TMP_Text>(prompter).text);
            Assert.False(Application.HasQuit);

            // Choice 1 quits the application with exit code 0.
            Shown<GenericPromptBehaviour>(prompter).Event_Resolve(1);
            Assert.True(Application.HasQuit);
            Assert.Equal(0, Application.ExitCode);
        }

        [Fact]
        public void TheSplashAndTheExpansionFileCheckHopToTheirScenes()
        {
            var splash = new GameObject("Splash").AddComponent<SplashScreen>();
            Set(splash, "nextScene", "Obb");
            // At 1.9 seconds the splash still holds the Boot scene; it must reach Obb within 10
            // more frames.
            Engine.RunUntil(() => Time.time > 1.9f);
            Assert.Equal("Boot", SceneManager.GetActiveScene().name);
            Assert.True(Engine.RunUntil(() => SceneManager.GetActiveScene().name == "Obb", 10));

            var obb = new GameObject("Obb");
            // The configuration type is looked up by name in the behaviour's assembly and added
            // before the behaviour.
            obb.AddComponent(typeof(IronObbBehaviour).Assembly.GetType("iron.obb.IronObbConfiguration"));
            var behaviour = obb.AddComponent<IronObbBehaviour>();
            var error = new GameObject("Error");
            Set(behaviour, "errorDialog", error);
            Set(behaviour, "licenseErrorDialog", new GameObject("LicenseError"));
            // Retrying hides the error dialog at once and loads Main on the next frame.
            behaviour.Event_HandleRetryRequest();
            Assert.False(error.activeSelf);
            Engine.Step();
            Assert.Equal("Main", SceneManager.GetActiveScene().name);

            // A second behaviour with no dialogs set is enough for Exit to quit.
            var exit = new GameObject("Obb").AddComponent<IronObbBehaviour>();
            exit.Event_Exit();
            Assert.True(Application.HasQuit);
        }

        [Fact]
        public void ChangingToTheLobbyLogsTheScreenAndSignsInFirst()
        {
            LandingTests.Boot();
            // Logging out first means the scene change itself must sign in, which it does before
            // returning.
            LandingTests.LogOut();
            var app = CoreApplication.Instance;
            var events = new GameObject("Buttons").AddComponent<ChangeSceneEvents>();

            events.Event_ChangeScene(SceneNames.Lobby);

            Assert.NotNull(app.ScalableServerManager.AuthenticationWorkflow.AuthenticatedPlayer);
            Assert.Equal("lobby", app.AnalyticsManager.Events.Last(e => e.Key == "SCREEN_DISPLAY").Value["name"]);
            Assert.True(Engine.RunUntil(() => SceneManager.GetActiveScene().name == "Lobby", 120));
        }

        [Fact]
        public void MenuItemsUnlockWithTheTutorialAndCampaignProgress()
        {
            // Tutorial progress starts at 2 and Tyrell's campaign progress at 1, both below what
            // the unlockers need.
            Prefs.TutorialProgress.Set(2);
            Prefs.TyrellCampaignProgress.Set(1);
            var item = new GameObject("Item");
            var anim = new GameObject("Anim").AddComponent<Animator>();
            var button = new GameObject("Button").AddComponent<Button>();
            // Builds an inactive unlocker, converts the integer to the ProgressType enum by
            // reflection, wires one item, one Locked animator bool and one button, then activates
            // it so its check runs on enable.
            ProgressionUnlocker unlocker(int type, int required)
            {
                var go = new GameObject("Unlocker");
                go.SetActive(false);
                var u = go.AddComponent<ProgressionUnlocker>();
                Set(u, "progressType", Enum.ToObject(typeof(ProgressionUnlocker).Assembly.GetType("gamelib.ui.ProgressType"), type));
                Set(u, "campaignHouse", IronCanis.data.FamilyHouses.Tyrell);
                Set(u, "progressRequired", required);
                Set(u, "activateObjects", new[] { item });
                Set(u, "animatorBools", new[] { new AnimationBool(anim, "Locked") });
                Set(u, "interactiveButtons", new[] { button });
                go.SetActive(true);
                return u;
            }

            // Type 0 needs tutorial progress 3 but finds 2, so the item is hidden, Locked is true
            // and the button is off.
            ProgressionUnlocker tutorial = unlocker(0, 3);
            Assert.False(item.activeSelf);
            Assert.True(anim.GetBool("Locked"));
            Assert.False(button.interactable);

            Prefs.TutorialProgress.Set(3);
            // Disabling and re-enabling runs the check again with tutorial progress now at 3,
            // unlocking all three targets.
            tutorial.gameObject.SetActive(false);
            tutorial.gameObject.SetActive(true);
            Assert.True(item.activeSelf);
            Assert.False(anim.GetBool("Locked"));
            Assert.True(button.interactable);

            // The second progress type, tied to the Tyrell campaign house, needs 2 against
            // Tyrell's 1, so the shared item is hidden again.
            unlocker(1, 2);
            Assert.False(item.activeSelf);
        }

        [Fact]
        public void MoreGamesOpensItsPageAndRulesShowTheirContent()
        {
            new GameObject("MoreGames").AddComponent<MoreGamesButton>().Event_OnClick();
            // Exactly one URL is opened by the click.
            Assert.StartsWith("https://www.gog.com/games?query=asmodee", Application.OpenedURLs.Single());

            var header = new GameObject("Header").AddComponent<TMPLocalizer>();
            var content = new GameObject("Combat").AddComponent<ScrollRectContent>();
            Set(content, "headerKey", "rules.combat");
            content.gameObject.SetActive(false);
            var swapperObject = new GameObject("Rules");
            swapperObject.SetActive(false);
            // The swapper is built inactive so its header field is set before it activates.
            var swapper = swapperObject.AddComponent<ScrollRectContentSwapper>();
            Set(swapper, "header", header);
            swapperObject.SetActive(true);
            var rules = new GameObject("RulesButton").AddComponent<IronRulesButton>();
            Set(rules, "contentSwapper", swapper);
            Set(rules, "content", content);

            // Pressing shows the chosen content and puts its headerKey, unlocalized, into the
            // header text.
            rules.Event_Press();
            Assert.True(content.gameObject.activeSelf);
            Assert.Equal("rules.combat", header.GetComponent<TMP_Text>().text);
        }
    }
}
