using System;
using System.IO;
using System.Linq;
using AsmodeeNet.Foundation;
using Canis.messages;
using Canis.utils.ids;
using iron.asmodee;
using iron.match;
using iron.match.commands;
using iron.match.selection;
using iron.match.selection.hinting;
using iron.scenes;
using IronCanis.data;
using IronCanis.data.attributes;
using IronCanis.match;
using Networking.selection.messages;
using Networking.selection.messages.outgoing;
using solnerex.core;
using solnerex.core.commands;
using solnerex.core.match.selection.filtering;
using UnityEngine;
using Xunit;

namespace Iron.Tests
{
    public class SelectionFilterTests : IDisposable
    {
        public SelectionFilterTests()
        {
            Engine.Reset();
            Application.persistentDataPath = Path.Combine(Path.GetTempPath(), "iron-tests-" + Guid.NewGuid().ToString("N"));
        }

        public void Dispose()
        {
            Engine.Reset();
        }

        [Fact]
        public void TheScenariosForcedIntChoiceIsPickedOnTheOfferAndSentToTheRulesEngine()
        {
            new GameObject("CoreApplication").AddComponent<SOLNEREXCoreApplication>();
            var kept = new GameObject("Managers");
            kept.AddComponent<iron.asmodee.analytics.MatchAnalyticsManager>();
            kept.AddComponent<iron.asmodee.analytics.ScreenDisplayAnalyticsManager>();
            kept.AddComponent<iron.match.ui.PlayerHudController>();
            UnityEngine.Object.DontDestroyOnLoad(kept);
            var local = new AccountID(7);
            var initData = new IronMatchInitData(new GameID(3)) { scenarioID = "Tutorial01" };
            initData.AddIronPlayer(new IronPlayerMatchInitData("Me", local) { StartingHouse = FamilyHouses.Stark });
            initData.AddIronPlayer(new IronPlayerMatchInitData(1, new AccountID(8)) { StartingHouse = FamilyHouses.Lannister });
            CommandUtil.Execute(new StartOfflineMatch(initData, local));
            Assert.True(Engine.RunUntil(() => UnityEngine.SceneManagement.SceneManager.GetActiveScene().name == SceneNames.Playmat, 300));
            // The playmat scene's selection objects.
            var selection = new GameObject("Selection");
            selection.AddComponent<SelectionProvider>();
            selection.AddComponent<GestureHintManager>();
            var filter = selection.AddComponent<IronSelectionFilter>();
            Engine.Step();
            IronMatch engine = Finder.FindOrThrow<IronBaseMatch>().Match;
            var filterEntity = engine.Playmat.Children.Single(e => e.EntityName == "SelectionAttrsEnt");

            // The scenario's filter, on the board the commands animate (as its attribute command applies it).
            Finder.FindOrThrow<IronBaseMatch>().MatchData.AnimationEntities.ModifyAttribute(filterEntity.EntityID, IronAttributes.ForceIntChoice.Factory(2));
            engine.Send(new IntChoiceRequired { GameID = engine.GameID, Counter = 4, Kind = "Bid", MinAmount = 0, MaxAmount = 5, Forced = true });

            Assert.True(Engine.RunUntil(() => engine.Written.OfType<IntChoice>().Any(), 60));
            Assert.Equal(2, engine.Written.OfType<IntChoice>().Single().Choice);
            Assert.True(filter.HasFilteredSelections);
        }
    }
}
