using System.Linq;
using iron.match;
using iron.match.selection;
using IronCanis.data.attributes;
using IronCanis.match;
using Networking.selection.messages;
using Networking.selection.messages.outgoing;
using solnerex.core;
using solnerex.core.match.selection.filtering;
using UnityEngine;
using Xunit;

namespace Iron.Tests
{
    public class SelectionFilterTests : EngineTest
    {
        [Fact]
        public void TheScenariosForcedIntChoiceIsPickedOnTheOfferAndSentToTheRulesEngine()
        {
            IronMatch engine = MatchTests.startCampaign(initData => initData.scenarioID = "Tutorial01").Match;
            var filter = Finder.FindOrThrow<SelectionProvider>().gameObject.AddComponent<IronSelectionFilter>();
            Engine.Step();
            var filterEntity = engine.Playmat.Children.Single(e => e.EntityName == "SelectionAttrsEnt");

            // The scenario's filter, on the board the commands animate (as its attribute command applies it).
            Finder.FindOrThrow<IronBaseMatch>().MatchData.AnimationEntities.ModifyAttribute(filterEntity.EntityID, IronAttributes.ForceIntChoice.Factory(2));
            // Nothing in the test answers the offer, so the IntChoice expected here is the
            // filter's forced 2, inside the offered range of 0 to 5.
            engine.Send(new IntChoiceRequired { GameID = engine.GameID, Counter = 4, Kind = "Bid", MinAmount = 0, MaxAmount = 5, Forced = true });

            // Asserting RunUntil's result fails the test when the limit runs out, rather than
            // failing later on an empty Written.
            Assert.True(Engine.RunUntil(() => engine.Written.OfType<IntChoice>().Any(), 60));
            Assert.Equal(2, engine.Written.OfType<IntChoice>().Single().Choice);
            Assert.True(filter.HasFilteredSelections);
        }
    }
}
