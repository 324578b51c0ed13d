/*
 * Checks that a scenario's selection filter, held on the playmat's SelectionAttrsEnt entity, acts
 * on choices in the first tutorial campaign. A forced int choice should be answered with no input,
 * and the button of a filtered custom choice should get a gesture hint. The helper applies the
 * filter attribute only after the IronSelectionFilter has had one step to start.
 */
using System.Linq;
using Canis.attributes;
using Canis.utils.localization;
using iron.match;
using iron.match.selection;
using iron.match.selection.hinting;
using iron.match.selection.nodes;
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
        // The first tutorial with the selection filter the playmat holds, and the given scenario filter on the board the
        // commands animate (as its attribute command applies it).
        private static (IronMatch, IronSelectionFilter) tutorial(IAttribute scenarioFilter)
        {
            // Starts the Tutorial01 campaign through MatchTests and keeps only its rules engine
            // match.
            IronMatch engine = MatchTests.startCampaign(initData => initData.scenarioID = "Tutorial01").Match;
            // The filter sits beside the SelectionProvider, and the step lets it start before the
            // filter attribute arrives.
            var filter = Finder.FindOrThrow<SelectionProvider>().gameObject.AddComponent<IronSelectionFilter>();
            Engine.Step();
            // Single throws unless the playmat has exactly one SelectionAttrsEnt child.
            var filterEntity = engine.Playmat.Children.Single(e => e.EntityName == "SelectionAttrsEnt");
            // The filter is applied to the client's animation board, not to the engine's board.
            Finder.FindOrThrow<IronBaseMatch>().MatchData.AnimationEntities.ModifyAttribute(filterEntity.EntityID, scenarioFilter);
            return (engine, filter);
        }

        [Fact]
        public void TheScenariosForcedIntChoiceIsPickedOnTheOfferAndSentToTheRulesEngine()
        {
            // A forced value of 2 against a range of 0 to 5. The reply must be exactly one
            // IntChoice of 2, sent without any click.
            var (engine, filter) = tutorial(IronAttributes.ForceIntChoice.Factory(2));
            engine.Send(new IntChoiceRequired { GameID = engine.GameID, Counter = 4, Kind = "Bid", MinAmount = 0, MaxAmount = 5, Forced = true });

            Assert.True(Engine.RunUntil(() => engine.Written.OfType<IntChoice>().Any(), 60));
            Assert.Equal(2, engine.Written.OfType<IntChoice>().Single().Choice);
            Assert.True(filter.HasFilteredSelections);
            // With no many-entity filter loaded, any collection of entities passes.
            Assert.True(filter.CheckValid(new Canis.utils.ids.EntityID[0]));
        }

        // The button of the custom choice the scenario filters for shows its hint when it is first shown.
        [Fact]
        public void TheScenariosFilteredCustomChoiceShowsItsHintOnItsButton()
        {
            // FilterIntChoice 1 on a custom choice with two options.
            var (engine, _) = tutorial(IronAttributes.FilterIntChoice.Factory(1));
            engine.Send(new CustomChoiceRequired
            {
                GameID = engine.GameID, Counter = 4, Kind = "Test",
                Choices = new System.Collections.Generic.List<LocalizableText> { new LocalizableText("choice.a"), new LocalizableText("choice.b") },
            });
            Assert.True(Engine.RunUntil(() => Finder.FindOrThrow<SelectionProvider>().CurrentChoice is CustomChoiceRequiredNode, 60));
            // The button is built inactive, so the hint's start-up runs only once its key and
            // prefab are set; activating it adds the one arrow child.
            var button = new GameObject("ChoiceB");
            button.SetActive(false);
            var hint = button.AddComponent<CustomChoiceIntGesturable>();
            PromptTests.Set(hint, "customChoiceKey", "choice.b");
            PromptTests.Set(hint, "gesturePrefab", new GameObject("Arrow").transform);

            button.SetActive(true);
            Assert.Equal(1, button.transform.childCount);
        }
    }
}
