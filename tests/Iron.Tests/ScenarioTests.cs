/*
 * Tests that scenario content built from scene objects becomes the rules-engine actions handed to
 * a match, and that scenario sequences and playmat goals reach the client. The first two tests
 * load or assemble a ScenarioActionGroupBase tree, pass it through configure, and inspect the
 * ChainedAction tree that IronMatch.Scenario exposes. The third starts a tutorial campaign, fires
 * a "RestoreGameToFixed" sequence and waits for a second match to initialise. The fourth sends
 * playmat attribute changes and waits for the goal dialog to build its rows. Every Engine.RunUntil
 * here has its result asserted, so a stalled pipeline fails instead of passing silently.
 */
using System.Collections.Generic;
using System.Linq;
using Canis.attributes;
using Canis.messages.sequence;
using Canis.actions;
using Canis.utils.ids;
using cutscenes;
using IronCanis.data;
using IronCanis.data.attributes;
using IronCanis.match;
using IronCanis.match.actions.Campaign;
using IronCanis.scenario;
using iron.match.renderers;
using iron.match.ui;
using Canis.messages;
using Canis.utils.localization;
using iron.match.scenario;
using solnerex.core;
using solnerex.core.loader;
using UnityEngine;
using Xunit;
using YawpCanis.actions;

namespace Iron.Tests
{
    public class ScenarioTests : EngineTest
    {
        // As IronBaseMatch.InitMatch configures the rules engine with the scenario that StartOfflineMatch loaded.
        private static IronMatch configure(ScenarioAction scenario)
        {
            // The scenario argument may be null, and the ?. then hands Configure a null action;
            // the match itself always gets game id 5 and scenario Campaign03.
            var match = new IronMatch(1);
            match.Configure(new IronMatchInitData(new GameID(5)) { scenarioID = "Campaign03" }, scenario?.GetAction(match));
            return match;
        }

        [Fact]
        public void CampaignScenarioPrefabBecomesTheRulesActionHandedToTheEngineAtConfigure()
        {
            var persist = new GameObject("PersistDuringMatch");
            // The prefab is instantiated under an object named PersistDuringMatch, and
            // GetComponentInChildren finds the ScenarioActionGroupBase whether it sits on the root
            // or deeper.
            var scenario = Loader.LoadAndInstantiate<GameObject>("Scenarios/P_campaign_Campaign03", persist.transform);

            var match = configure(scenario.GetComponentInChildren<ScenarioActionGroupBase>());

            // The root group yields a ChainedAction with exactly one child, itself a ChainedAction
            // whose first two actions are the campaign actions and the setup, in that order.
            var campaign = Assert.IsType<ChainedAction>(Assert.Single(Assert.IsType<ChainedAction>(match.Scenario).Actions));
            Assert.IsType<Campaign03Actions>(campaign.Actions[0]);
            Assert.IsType<Campaign03Setup>(campaign.Actions[1]);
        }

        [Fact]
        public void GroupsSkipDisabledAndInactiveChildrenAndWrapTheirOwnInTurnsAndEvents()
        {
            var root = new GameObject("Scenario").AddComponent<ScenarioActionGroupBase>();
            var whenOnce = new GameObject("When").AddComponent<ScenarioWhenOnce>();
            whenOnce.eventName = "ArmyMoved";
            var cutScene = new GameObject("CutScene").AddComponent<ScenarioCutScene>();
            cutScene.cutSceneKey = "Intro";
            whenOnce.scenarioActions = new List<ScenarioAction> { cutScene };
            var turn = new GameObject("Turn").AddComponent<ScenarioTurn>();
            turn.turn = 2;
            turn.scenarioActions = new List<ScenarioAction> { whenOnce };
            // Two children that must be dropped, one flagged disable and one whose GameObject is
            // inactive; they sit on either side of the turn, so the Assert.Single below proves
            // both are skipped.
            var disabled = new GameObject("Off").AddComponent<Campaign01ScenarioAction>();
            disabled.disable = true;
            var inactive = new GameObject("Hidden").AddComponent<Campaign02ScenarioAction>();
            inactive.gameObject.SetActive(false);
            root.scenarioActions = new List<ScenarioAction> { disabled, turn, inactive };

            // Of the three children only the turn survives, becoming a ScenarioTurnSetup that
            // carries turn 2 and holds the WhenOnce child.
            var setup = Assert.IsType<ScenarioTurnSetup>(Assert.Single(Assert.IsType<ChainedAction>(configure(root).Scenario).Actions));
            Assert.Equal(2, setup.Turn);
            // The WhenOnce child becomes a WhenOnceAction keyed by the event name, wrapping a
            // ChainedAction of its own children, here the single cut scene with key Intro.
            var once = Assert.IsType<ActionDecorators.WhenOnceAction>(Assert.Single(setup.Actions));
            Assert.Equal("ArmyMoved", once.Event.Name);
            Assert.Equal("Intro", Assert.IsType<ShowCutSceneAction>(Assert.Single(Assert.IsType<ChainedAction>(once.Action).Actions)).CutSceneKey);

            // Disabling the root drops everything, yet the scenario is still a ChainedAction,
            // empty rather than null.
            root.disable = true;
            Assert.Empty(Assert.IsType<ChainedAction>(configure(root).Scenario).Actions);
        }

        // The rules engine's "RestoreGameToFixed" sequence leaves the second tutorial and starts it
        // again from the fixed state shipped as Tutorial02ReloadGame: its game id and its seats.
        [Fact]
        public void RestoreGameToFixedRestartsTheSecondTutorialFromItsShippedState()
        {
            // startCampaign takes a callback that edits the init data; here it marks the match as
            // the second tutorial.
            var match = MatchTests.startCampaign(data =>
            {
                data.scenarioID = "Tutorial02";
                data.AddOption("isTutorial", "True");
            });
            var tutorial = new IronMatchInitData(new GameID(1)) { scenarioID = "Tutorial02" };
            tutorial.AddIronPlayer(new IronPlayerMatchInitData("Me", null));
            // A provider listing one Tutorial02 entry with one player, kept through scene loads by
            // DontDestroyOnLoad.
            var matches = new GameObject("Matches").AddComponent<iron.match.IronMatchProvider>();
            matches.matches = new List<IronMatchInitData> { tutorial };
            matches.campaigns = new List<IronMatchInitData>();
            UnityEngine.Object.DontDestroyOnLoad(matches.gameObject);
            // One step so the new provider's components start before the sequence messages arrive.
            Engine.Step();

            // The sequence must both start and end; the id 9 only has to match between the two
            // messages.
            match.Match.Send(new SequenceStarted { GameID = match.Match.GameID, SequenceID = new SequenceID(9), Name = "RestoreGameToFixed", Attributes = new MutableAttributes() });
            match.Match.Send(new SequenceEnded { GameID = match.Match.GameID, SequenceID = new SequenceID(9) });
            // Waits, with a limit of 600, for an IronBaseMatch other than the first one whose
            // MatchData reports Initialized.
            Assert.True(Engine.RunUntil(() => Finder.TryFind<iron.match.IronBaseMatch>() is { } other && other != match && other.MatchData.Initialized, 600));

            var restarted = Finder.FindOrThrow<iron.match.IronBaseMatch>().Match;
            Assert.True(match.LeavingPlaymat);
            // The provider's entry had game id 1, so 2002 is not copied from it; the restarted
            // match is also a tutorial and counts as a reconnect.
            Assert.Equal((2002L, true, true), (restarted.GameID._ID, restarted.IsTutorial, restarted.IsReconnect));
            // Houses are read with None as the default, so a seat lacking a house fails the
            // comparison instead of throwing.
            Assert.Equal(new[] { FamilyHouses.Stark, FamilyHouses.Lannister, FamilyHouses.Baratheon },
                restarted.TurnOrderedPlayers.Select(p => p.GetAttributeValue(IronAttributes.House, FamilyHouses.None)));
        }

        // The scenario goals the rules engine sets on the playmat show in the goal dialog, a row
        // each: the objective with its progress, the win condition, the special rule with its tooltip;
        // a completed objective is ticked when the rows are rebuilt.
        [Fact]
        public void ScenarioGoalDialogShowsTheObjectiveTheWinConditionAndTheSpecialRule()
        {
            var match = MatchTests.startCampaign();
            Finder.FindOrThrow<iron.match.selection.SelectionProvider>().gameObject.AddComponent<solnerex.core.match.selection.filtering.IronSelectionFilter>();
            // The row prefab sits under an inactive parent, so the template's own components do
            // not start; the dialog fills list with copies of it.
            var prefabs = new GameObject("Prefabs");
            prefabs.SetActive(false);
            // PromptTests.Set fills the renderer's fields by name: label text, a Toggle child for
            // the tick, a TextMoz tooltip, an animator and two icon objects.
            var row = LandingTests.Add<ScenarioGoalRenderer>("Goal", prefabs.transform, r =>
            {
                PromptTests.Set(r, "label", r.gameObject.AddComponent<TMPro.TextMeshProUGUI>());
                var check = new GameObject("Check").AddComponent<UnityEngine.UI.Toggle>();
                check.transform.SetParent(r.transform);
                PromptTests.Set(r, "checkMark", check);
                PromptTests.Set(r, "tooltip", r.gameObject.AddComponent<iron.moz.TextMoz>());
                PromptTests.Set(r, "animator", r.gameObject.AddComponent<Animator>());
                PromptTests.Set(r, "panIcon", new GameObject("Pan"));
                PromptTests.Set(r, "tooltipIcon", new GameObject("Info"));
            });
            var list = (RectTransform)new GameObject("Goals").transform;
            // The dialog is parented under a SubscriptionProvider whose Data is the match's
            // playmat animation entity, the entity the attributes below are set on.
            var provider = new GameObject("Playmat").AddComponent<SubscriptionProvider>();
            provider.Data = match.MatchData.AnimationEntities.Playmat;
            var dialog = LandingTests.Add<ScenarioGoalDialog>("Dialog", provider.transform, d =>
            {
                PromptTests.Set(d, "anim", d.gameObject.AddComponent<Animator>());
                PromptTests.Set(d, "listRoot", list);
                PromptTests.Set(d, "rendererPrefab", row);
            });
            // Each call sends an AttributeModified for the playmat entity, building the attribute
            // from the typed value through the definition's Factory.
            void set<T>(AttributeDefinition<T> definition, T value) => match.Match.Send(new AttributeModified
                { GameID = match.Match.GameID, EntityID = match.Match.Playmat.EntityID, Attribute = definition.Factory(value) });
            List<LocalizableText> texts(string key) => new List<LocalizableText> { new LocalizableText(key) };

            set(IronAttributes.Objectives, new[] { new Objective { id = 4, locStr = "generic.rank", current = 1, max = 3, area = (IronNodeIndex)5 } });
            set(IronAttributes.WinConditionDescription, texts("generic.yes"));
            set(IronAttributes.SpecialRulesTitle, texts("generic.no"));
            set(IronAttributes.SpecialRules, texts("generic.ok"));
            // Three rows, not four: objective, win condition and special-rules title; the
            // SpecialRules text becomes the third row's tooltip.
            Assert.True(Engine.RunUntil(() => list.childCount == 3, 300));

            // The dialog's animator bool On is set once goals are present.
            Assert.True(dialog.GetComponent<Animator>().GetBool("On"));
            var rows = list.GetComponentsInChildren<ScenarioGoalRenderer>();
            // The objective row's text is L.LT of generic.rank with current 1 and max 3; the other
            // two rows show their keys as given.
            Assert.Equal(new[] { L.LT("generic.rank", 1, 3), "generic.yes", "generic.no" }, rows.Select(r => r.GetComponent<TMPro.TMP_Text>().text));
            // Only the objective row keeps a Toggle, unticked at progress 1 of 3; the
            // win-condition row has none.
            Assert.Equal((4, 1, false), (rows[0].ObjectiveId, rows[0].Progress, rows[0].GetComponentInChildren<UnityEngine.UI.Toggle>().isOn));
            Assert.Null(rows[1].GetComponentInChildren<UnityEngine.UI.Toggle>());
            Assert.Equal("generic.ok", rows[2].GetComponent<iron.moz.TextMoz>().Tooltip);

            set(IronAttributes.CompletedObjectives, new[] { 4 });
            // Completing objective 4 rebuilds the rows; the first Toggle found is the objective
            // row's, since no other row has one.
            Assert.True(Engine.RunUntil(() => list.GetComponentInChildren<UnityEngine.UI.Toggle>().isOn, 300));
        }
    }
}
