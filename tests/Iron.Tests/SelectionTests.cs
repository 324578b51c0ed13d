using System;
using System.Collections.Generic;
using System.Linq;
using Canis.utils.ids;
using Canis.utils.localization;
using iron.match;
using iron.match.offline;
using iron.match.selection;
using iron.match.selection.dialog;
using iron.match.selection.hinting;
using IronCanis.match;
using Networking.selection.messages;
using Networking.selection.messages.outgoing;
using solnerex.core.match.selection.filtering;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Iron.Tests
{
    public class SelectionTests : IDisposable
    {
        public SelectionTests()
        {
            Engine.Reset();
            Application.persistentDataPath = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "iron-tests-" + Guid.NewGuid().ToString("N"));
        }

        public void Dispose()
        {
            Engine.Reset();
        }

        // The offline match as StartOfflineMatch and PlayMatchCommand start it, with the selection
        // objects the playmat scene holds.
        internal static IronOfflineMatch startMatch(params IronPlayerMatchInitData[] seats)
        {
            LandingTests.Boot();
            new GameObject("MatchQueue").AddComponent<MatchQueueProvider>();
            new GameObject("Analytics").AddComponent<iron.asmodee.analytics.MatchAnalyticsManager>();
            var selection = new GameObject("Selection");
            selection.AddComponent<SelectionProvider>();
            selection.AddComponent<IronSelectionFilter>();
            selection.AddComponent<GestureHintManager>();
            var match = new GameObject("Match").AddComponent<IronOfflineMatch>();
            var initData = new IronMatchInitData(new GameID(5));
            initData.ironPlayers.AddRange(seats);
            match.InitMatch(initData, new[] { new AccountID(1) }, null);
            match.GenerateSerializedGameState();
            Engine.RunUntil(() => match.MatchData.Initialized, 20);
            match.StartCoroutine(match.StartMatch());
            Engine.Step();
            return match;
        }

        [Fact]
        public void CustomChoicePickedInItsDialogIsAnsweredToTheRulesEngine()
        {
            var match = startMatch();
            var dialogObject = new GameObject("CustomChoiceDialog");
            dialogObject.SetActive(false);
            var dialog = dialogObject.AddComponent<CustomChoiceDialog>();
            var template = new GameObject("Button").AddComponent<Button>();
            new GameObject("Label").AddComponent<TextMeshProUGUI>().transform.SetParent(template.transform);
            PromptTests.Set(dialog, "buttonTemplate", template);
            PromptTests.Set(dialog, "buttonParent", dialogObject.transform);

            match.Match.Send(new CustomChoiceRequired
            {
                GameID = match.Match.GameID, Counter = 4, Kind = "Test", Forced = true,
                Choices = new List<LocalizableText> { new LocalizableText("choice.a"), new LocalizableText("choice.b") },
            });
            var provider = solnerex.core.Finder.FindOrThrow<SelectionProvider>();
            Engine.RunUntil(() => provider.CurrentChoice != null, 20);
            dialog.SetSelection(provider.CurrentChoice, match.MatchData);

            var buttons = dialogObject.GetComponentsInChildren<Button>().ToList();
            Assert.Equal("choice.b", buttons[1].GetComponentInChildren<TMP_Text>().text);
            dialog.Event_Click(buttons[1]);

            var answer = Assert.IsType<CustomChoice>(match.Match.Written.Last());
            Assert.Equal(("choice.b", 4), (answer.Choice, answer.Counter));
            Assert.Null(provider.CurrentOffer);
        }
    
        [Fact]
        public void PickedWinnerIsSentFirstInTheOrderTheRulesEngineReceives()
        {
            var match = startMatch(
                new IronPlayerMatchInitData("Stark", new AccountID(1)) { StartingHouse = IronCanis.data.FamilyHouses.Stark },
                new IronPlayerMatchInitData("Lannister", new AccountID(2)) { StartingHouse = IronCanis.data.FamilyHouses.Lannister });
            var dialogObject = new GameObject("SelectWinnerOrLoserDialog");
            dialogObject.SetActive(false);
            var dialog = dialogObject.AddComponent<SelectWinnerOrLoserDialog>();
            var tokens = new[] { new GameObject("Token0"), new GameObject("Token1") }
                .Select(token => { token.transform.SetParent(dialogObject.transform); return token.AddComponent<SubscriptionProvider>(); }).ToArray();
            PromptTests.Set(dialog, "houseTokens", tokens);
            var players = match.MatchData.AnimationEntities.AllPlayers().Select(player => player.EntityID).ToList();

            match.Match.Send(new ReorderTargetsRequired
            {
                GameID = match.Match.GameID, Counter = 9, TargetType = "SelectWinner",
                targetList = new List<List<EntityID>> { players },
            });
            var provider = solnerex.core.Finder.FindOrThrow<SelectionProvider>();
            Engine.RunUntil(() => provider.CurrentChoice != null, 20);
            dialog.SetSelection(provider.CurrentChoice, match.MatchData);
            EntityID second = tokens[1].Data.GetOne<solnerex.core.match.EntityComponent>().EntityID;
            dialog.OnPointerClick(new UnityEngine.EventSystems.PointerEventData(null) { rawPointerPress = tokens[1].gameObject });

            var answer = Assert.IsType<ReorderTargets>(match.Match.Written.Last());
            Assert.Equal(second, answer.Order[0]);
            Assert.Equal(2, answer.Order.Count);
            Assert.Equal(match.MatchData.AnimationEntities.Playmat.EntityID, answer.Source);
        }
    
        [Fact]
        public void GlobalResponderAnswersASingleMusterPickWithTheFirstValidTargets()
        {
            var match = startMatch(new IronPlayerMatchInitData("Stark", new AccountID(1)), new IronPlayerMatchInitData("Tyrell", new AccountID(2)));
            new GameObject("CutScenes").AddComponent<cutscenes.CutSceneManager>();
            new GameObject("Responder").AddComponent<IronGlobalSelectionResponder>();
            var players = match.MatchData.AnimationEntities.AllPlayers().Select(player => player.EntityID).ToArray();

            match.Match.Send(new SelectionWithTargetsRequired
            {
                GameID = match.Match.GameID, Counter = 2, TargetType = "MusterSingle", Forced = true,
                TargetMap = { [players[0]] = new Networking.selection.targetinformation.TargetInformation[]
                {
                    new Networking.selection.targetinformation.EntityListTargetInformation { ValidTargets = new[] { players[1] }, Forced = true, MinimumToSelect = 1, NumberToSelect = 1 },
                } },
            });
            Engine.RunUntil(() => match.Match.Written.Count > 0, 30);

            var answer = Assert.IsType<SelectionWithTargets>(match.Match.Written.Single());
            Assert.Equal((players[0], 2), (answer.Selection, answer.Counter));
            var picks = Assert.IsType<Networking.selection.targetresponse.EntityListTargetResponse>(answer.Responses.Single());
            Assert.Equal(new[] { players[1] }, picks.Selections);
        }
    }
}
