using System;
using System.Collections.Generic;
using Canis.actions;
using Canis.utils.ids;
using cutscenes;
using IronCanis.match;
using IronCanis.match.actions.Campaign;
using iron.match.scenario;
using solnerex.core.loader;
using UnityEngine;
using Xunit;
using YawpCanis.actions;

namespace Iron.Tests
{
    public class ScenarioTests : IDisposable
    {
        public ScenarioTests()
        {
            Engine.Reset();
        }

        public void Dispose()
        {
            Engine.Reset();
        }

        // As IronBaseMatch.InitMatch configures the rules engine with the scenario that StartOfflineMatch loaded.
        private static IronMatch configure(ScenarioAction scenario)
        {
            var match = new IronMatch(1);
            match.Configure(new IronMatchInitData(new GameID(5)) { scenarioID = "Campaign03" }, scenario?.GetAction(match));
            return match;
        }

        [Fact]
        public void CampaignScenarioPrefabBecomesTheRulesActionHandedToTheEngineAtConfigure()
        {
            var persist = new GameObject("PersistDuringMatch");
            var scenario = Loader.LoadAndInstantiate<GameObject>("Scenarios/P_campaign_Campaign03", persist.transform);

            var match = configure(scenario.GetComponentInChildren<ScenarioActionGroupBase>());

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
            var disabled = new GameObject("Off").AddComponent<Campaign01ScenarioAction>();
            disabled.disable = true;
            var inactive = new GameObject("Hidden").AddComponent<Campaign02ScenarioAction>();
            inactive.gameObject.SetActive(false);
            root.scenarioActions = new List<ScenarioAction> { disabled, turn, inactive };

            var setup = Assert.IsType<ScenarioTurnSetup>(Assert.Single(Assert.IsType<ChainedAction>(configure(root).Scenario).Actions));
            Assert.Equal(2, setup.Turn);
            var once = Assert.IsType<ActionDecorators.WhenOnceAction>(Assert.Single(setup.Actions));
            Assert.Equal("ArmyMoved", once.Event.Name);
            Assert.Equal("Intro", Assert.IsType<ShowCutSceneAction>(Assert.Single(Assert.IsType<ChainedAction>(once.Action).Actions)).CutSceneKey);

            root.disable = true;
            Assert.Empty(Assert.IsType<ChainedAction>(configure(root).Scenario).Actions);
        }
    }
}
