/*
 * Drives the match HUD widgets against an offline match or a bare entity tree. Each test builds
 * its widgets by hand, wires their fields through Set, and feeds the match messages such as
 * AttributeModified or selection requests through match.Match.Send. It then steps the engine and
 * checks what the widgets show or what reply was written. Widgets that are built inactive are
 * switched on only after their fields are set, so their start-up code already sees them wired.
 */
using System;
using System.Linq;
using Canis.attributes;
using Canis.messages;
using Canis.utils.ids;
using Canis.utils.localization;
using iron.attributes;
using iron.match;
using iron.match.offline;
using iron.match.selection;
using iron.match.ui;
using iron.moz;
using IronCanis.data;
using IronCanis.data.attributes;
using IronCanis.match;
using Networking.selection.messages;
using Networking.selection.messages.outgoing;
using solnerex.core.match;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;
using static Iron.Tests.LandingTests;
using static Iron.Tests.PromptTests;

namespace Iron.Tests
{
    public class MatchUiTests : EngineTest
    {
        /// <summary>
        /// Two seats, Stark on account 1 and Lannister on account 2, so the opponent lookups below
        /// find exactly one player that is not local.
        /// </summary>
        private static IronOfflineMatch twoPlayerMatch() => SelectionTests.startMatch(
            new IronPlayerMatchInitData("Stark", new AccountID(1)) { StartingHouse = FamilyHouses.Stark },
            new IronPlayerMatchInitData("Lannister", new AccountID(2)) { StartingHouse = FamilyHouses.Lannister });

        /// <summary>
        /// Goes through Button.OnPointerClick with a default event, whose button is the left one,
        /// so onClick fires only while the button is active and interactable.
        /// </summary>
        private static void click(Button button) => button.OnPointerClick(new PointerEventData(null));

        [Fact]
        public void OpponentPanelShowsWhatTheOpponentIsSelectingUntilThePhaseGoesBackToZero()
        {
            var match = twoPlayerMatch();
            // Single throws unless exactly one player is not local, which the two seats above
            // give.
            EntityComponent opponent = match.MatchData.AnimationEntities.AllPlayers().Single(p => !match.IsLocalPlayer(p.OwningPlayerID));
            var panel = new GameObject("OpponentAction");
            // Kept inactive while its components are added and wired, so their start-up runs only
            // when the panel is switched on below, with every field set.
            panel.SetActive(false);
            // The action provider is wired to a SubscriptionProvider on the same object.
            Set(panel.AddComponent<InitOpponentDisplayActionProvider>(), "actionProvider", panel.AddComponent<SubscriptionProvider>());
            TMP_Text text = Add<TextMeshProUGUI>("Action", panel.transform);
            Set(text.gameObject.AddComponent<DisplayOpponentAction>(), "action", text);
            panel.SetActive(true);
            // Posts an AttributeModified for the given entity into the match's game, carrying the
            // attribute as the new value.
            void send(EntityComponent entity, IAttribute attribute) =>
                match.Match.Send(new AttributeModified { GameID = match.Match.GameID, EntityID = entity.EntityID, Attribute = attribute });

            // The opponent starts selecting, and its IsSelecting text is expected to become the
            // shown action within the bound of 20 given to RunUntil.
            send(opponent, new MutableAttribute<LocalizableText>(IronAttributes.IsSelecting) { Value = new LocalizableText("Mustering") });
            Assert.True(Engine.RunUntil(() => text.text == "Mustering", 20));

            // The text stays once the opponent is done, until the phase goes back to 0.
            send(opponent, new MutableAttribute<LocalizableText>(IronAttributes.IsSelecting) { Value = LocalizableText.Empty });
            // Two steps with the empty value give the widget time to react, yet the earlier text
            // must still be there.
            Engine.Step();
            Engine.Step();
            Assert.Equal("Mustering", text.text);
            // Phase 0 is set on the playmat, not on the opponent, and that alone is expected to
            // clear the text.
            send(match.MatchData.AnimationEntities.Playmat, new MutableAttribute<int?>(IronAttributes.Phase) { Value = 0 });
            Assert.True(Engine.RunUntil(() => string.IsNullOrEmpty(text.text), 20));
        }

        [Fact]
        public void RemainingActionsShowsTheChoicesPromptAndHowManyCanActUntilThePlaymatSaysTheGameIsOver()
        {
            var match = twoPlayerMatch();
            EntityID playmat = match.Match.Playmat.EntityID;
            // Two land areas, 101 and 102, are placed under the playmat so that both can be
            // offered as sources below.
            EntityID[] areas = new[] { 101, 102 }.Select(id => MatchAnimationTests.add(match.Match, id, playmat, "Area", IronAttributes.IronType.Factory((IronTypes?)IronTypes.LAND))).ToArray();
            // Extra scene objects from MatchAnimationTests, built before the widget's first step.
            MatchAnimationTests.cameraRig();
            MatchAnimationTests.combatPanel();
            TMP_Text text = Add<TextMeshProUGUI>("Prompt");
            TMP_Text count = Add<TextMeshProUGUI>("Count");
            Button actions = Add<Button>("Actions");
            Button cancel = Add<Button>("Cancel");
            // The widget's prompt text, count text, buttons and a disabled confirm button are all
            // wired in the Add callback, before its first step.
            Add<RemainingActions>("RemainingActions", null, r =>
            {
                Set(r, "remainingActionText", text);
                Set(r, "remainingActionCount", count);
                Set(r, "remainingActionsButton", actions);
                Set(r, "cancelButton", cancel);
                Set(r, "confirmSelection", Add<ConfirmSelectionButton>("Confirm", null, c => { Set(c, "anim", c.gameObject.AddComponent<Animator>()); c.enabled = false; }));
            });
            Engine.Step();

            // One entity-list target shared by both areas: exactly one of the two is to be picked.
            var pick = new Networking.selection.targetinformation.EntityListTargetInformation { ValidTargets = areas, MinimumToSelect = 1, NumberToSelect = 1 };
            // TargetMap has two keys, so two sources are open; the count is expected to read 2,
            // and the prompt key generic.yes localizes to Yes.
            match.Match.Send(new SelectionWithTargetsRequired
            {
                GameID = match.Match.GameID, Counter = 2, TargetType = "Test", Prompt = new LocalizableTextVariables("generic.yes"),
                TargetMap = { [areas[0]] = new[] { pick }, [areas[1]] = new[] { pick } },
            });
            Assert.True(Engine.RunUntil(() => text.text == "Yes", 20));
            Assert.Equal("2", count.text);
            // While the choice is open, the actions button shows and the cancel button stays
            // hidden.
            Assert.True(actions.gameObject.activeSelf);
            Assert.False(cancel.gameObject.activeSelf);

            // GameOver set true on the playmat empties the prompt even though the choice was never
            // answered.
            match.Match.Send(new AttributeModified { GameID = match.Match.GameID, EntityID = playmat, Attribute = IronAttributes.GameOver.Factory(true) });
            Assert.True(Engine.RunUntil(() => text.text == "", 20));
        }

        [Fact]
        public void CustomChoiceButtonAnswersItsChoiceAndKindWidgetShowsWhileThatChoiceIsOpen()
        {
            var match = SelectionTests.startMatch();
            var shown = new GameObject("TestChoiceHint");
            shown.SetActive(false);
            // The hint object for kind Test starts hidden, and SelectionKindVisibility should show
            // it only while a Test choice is open.
            Add<SelectionKindVisibility>("KindVisibility", null, k => { Set(k, "selectionKind", "Test"); Set(k, "visibilityObject", shown); });
            Button button = Add<Button>("ChoiceB");
            var choose = button.gameObject.AddComponent<SelectCustomChoiceButton>();
            Set(choose, "button", button);
            // The button answers choice.b, and its onClick is hooked to Event_SelectChoice by
            // hand.
            Set(choose, "customChoiceAction", "choice.b");
            button.onClick.AddListener(choose.Event_SelectChoice);

            // A forced choice of kind Test with counter 4, whose two options include the button's
            // choice.b.
            match.Match.Send(new CustomChoiceRequired
            {
                GameID = match.Match.GameID, Counter = 4, Kind = "Test", Forced = true,
                Choices = new System.Collections.Generic.List<LocalizableText> { new LocalizableText("choice.a"), new LocalizableText("choice.b") },
            });
            // Waits for both the hint and the button before clicking, because click does nothing
            // on a button that is not interactable.
            Assert.True(Engine.RunUntil(() => shown.activeSelf && button.interactable, 20));
            click(button);

            // Written holds what the client sent back. The last entry must be a CustomChoice
            // carrying the button's choice and the request's counter 4.
            var answer = Assert.IsType<CustomChoice>(match.Match.Written.Last());
            Assert.Equal(("choice.b", 4), (answer.Choice, answer.Counter));
            // One step after the answer the choice is closed, so the hint hides and the button is
            // no longer interactable.
            Engine.Step();
            Assert.False(shown.activeSelf);
            Assert.False(button.interactable);
        }

        [Fact]
        public void ClickedEntityIsPickedThenItsTargetAndTheCancelWidgetStepsBackBetween()
        {
            var match = twoPlayerMatch();
            var entities = match.MatchData.AnimationEntities;
            EntityID[] players = entities.AllPlayers().Select(p => p.EntityID).ToArray();
            // Makes a player entity clickable: it tags the entity IronType Player, binds a new
            // object to it and gives that object SelectOnClick.
            SelectOnClick token(EntityID id)
            {
                entities.ModifyAttribute(id, new MutableAttribute<IronTypes?>(IronAttributes.IronType) { Value = IronTypes.Player });
                var go = new GameObject("Token");
                go.AddComponent<SubscriptionProvider>().Data = entities[id];
                return go.AddComponent<SelectOnClick>();
            }
            // The first player is the source, and the second player is its only valid target.
            SelectOnClick source = token(players[0]), target = token(players[1]);
            var cancel = Add<CancelSelectionWhenClicked>("Cancel");
            new GameObject("CutScenes").AddComponent<cutscenes.CutSceneManager>();
            var provider = solnerex.core.Finder.FindOrThrow<SelectionProvider>();
            var click = new PointerEventData(null);
            // A click while no choice is open does nothing.
            Engine.Step();
            cancel.OnPointerClick(click);
            match.Match.Send(new SelectionWithTargetsRequired
            {
                GameID = match.Match.GameID, Counter = 3, TargetType = "Test",
                TargetMap = { [players[0]] = new Networking.selection.targetinformation.TargetInformation[]
                {
                    new Networking.selection.targetinformation.EntityListTargetInformation { ValidTargets = new[] { players[1] }, MinimumToSelect = 1, NumberToSelect = 1 },
                } },
            });
            // RunUntil waits for the offer to open, and the extra step lets the tokens react to
            // it.
            Assert.True(Engine.RunUntil(() => provider.CurrentChoice != null, 20));
            Engine.Step();

            // Clicking the source descends from the offer into its target pick, so the current
            // choice is no longer the offer.
            source.OnPointerClick(click);
            Assert.NotSame(provider.CurrentOffer, provider.CurrentChoice);
            // Cancel steps back one level, to the offer itself.
            cancel.OnPointerClick(click);
            Assert.Same(provider.CurrentOffer, provider.CurrentChoice);
            // Clicking the source and then the target completes the pick. The answer must name the
            // source, echo counter 3 and list the second player as the only selection.
            source.OnPointerClick(click);
            target.OnPointerClick(click);

            var answer = Assert.IsType<SelectionWithTargets>(match.Match.Written.Last());
            Assert.Equal((players[0], 3), (answer.Selection, answer.Counter));
            var picks = Assert.IsType<Networking.selection.targetresponse.EntityListTargetResponse>(answer.Responses.Single());
            Assert.Equal(new[] { players[1] }, picks.Selections);
        }

        [Fact]
        public void OfflineMatchHidesOnlineWidgetsAndTheSettingsButtonOpensAndClosesItsMenu()
        {
            var match = twoPlayerMatch();
            // The chat button is marked as shown online only.
            var onlineOnly = Add<ToggleOnOfflineMatch>("ChatButton", null, t => Set(t, "enabled", false));
            var panel = new GameObject("OpponentPanel");
            // The panel is bound to the last player, the Lannister seat here, and its versus
            // widget should hide in an offline match.
            panel.AddComponent<SubscriptionProvider>().Data = match.MatchData.AnimationEntities.AllPlayers().Last();
            var versus = Add<EnableForOnlineHumanPlayer>("Ignore", panel.transform);
            var menu = new GameObject("SettingsMenu");
            // The menu starts closed, and each settings click toggles it.
            menu.SetActive(false);
            Button settings = Add<Button>("SettingsButton");
            var controller = settings.gameObject.AddComponent<SettingsMenuController>();
            Set(controller, "settingsMenu", menu);
            settings.onClick.AddListener(controller.Event_ToggleSettings);
            Engine.Step();

            Assert.False(onlineOnly.gameObject.activeSelf);
            Assert.False(versus.gameObject.activeSelf);
            click(settings);
            Assert.True(menu.activeSelf);
            click(settings);
            Assert.False(menu.activeSelf);
        }

        [Fact]
        public void DragArrowRunsFromStartToEndAndNarrowsToItsTip()
        {
            // The arrow draws through the LineRenderer on its own object.
            var arrow = Add<ArrowRenderer>("Arrow", null, a => Set(a, "lineRenderer", a.GetComponent<LineRenderer>()));
            var line = arrow.GetComponent<LineRenderer>();
            arrow.ShowArrow();
            // A straight run from 0 to 4 along x.
            arrow.UpdatePositions(Vector3.zero, new Vector3(4, 0, 0));

            Assert.True(line.enabled);
            // Four points: the start at 0, then 3.596 and 3.6 where the tip begins 0.4 before the
            // end, then 4. Rounding to three places keeps float noise out of the check.
            Assert.Equal(new[] { 0f, 3.596f, 3.6f, 4f }, Enumerable.Range(0, 4).Select(i => (float)Math.Round(line.GetPosition(i).x, 3)));
            // Width keys 0.01, 0.2, 0.5 and then 0, so the line narrows to a point at its last
            // key.
            Assert.Equal(new[] { 0.01f, 0.2f, 0.5f, 0f }, line.widthCurve.keys.Select(k => k.value));
            arrow.HideArrow();
            Assert.False(line.enabled);
        }

        [Fact]
        public void HoverOpensTheLocalizedTextTooltipAfterItsDelayAndExitRemovesIt()
        {
            Boot();
            // The canvas and its scaler are sized to the screen.
            var canvas = new GameObject("Canvas", typeof(Canvas), typeof(CanvasScaler));
            canvas.GetComponent<CanvasScaler>().referenceResolution = new Vector2(Screen.width, Screen.height);
            ((RectTransform)canvas.transform).sizeDelta = new Vector2(Screen.width, Screen.height);
            // Tooltips open under the object tagged MozParent2D, and its child count tells whether
            // one is open.
            var mozParent = new GameObject("MozParent") { tag = "MozParent2D" };
            mozParent.transform.SetParent(canvas.transform, false);
            // The template is 200 wide and holds one label.
            var template = new GameObject("Tooltip");
            ((RectTransform)template.transform).sizeDelta = new Vector2(200, 10);
            Add<TextMeshProUGUI>("Label", template.transform);
            // The moz uses the template as its prefab and gets generic.yes as its tooltip key.
            var moz = Add<TextMoz>("Token", null, m => { Set(m, "mozPrefab", template.transform); m.SetTooltip("generic.yes"); });
            Engine.Step();

            // Hovers 10 pixels from the right edge, where an unclamped 200-wide tooltip would run
            // off the canvas.
            moz.OnPointerEnter(new PointerEventData(null) { position = new Vector2(Screen.width - 10, 300) });
            // One step is shorter than the delay, so nothing is open yet.
            Engine.Step();
            Assert.Equal(0, mozParent.transform.childCount);
            // The tooltip then opens within the bound of 30 given to RunUntil.
            Assert.True(Engine.RunUntil(() => mozParent.transform.childCount == 1, 30));
            Engine.Step();

            var tooltip = (RectTransform)mozParent.transform.GetChild(0);
            Assert.Equal("Yes", tooltip.GetComponentInChildren<TMP_Text>().text);
            // Sized to its one line of text and kept inside the canvas.
            Assert.Equal(new Vector2(200, 36), tooltip.sizeDelta);
            // Screen.width / 2 is the canvas's right edge in local units. A centre 100 (half of
            // 200) inside it puts the tooltip's right edge on that edge, given a centred pivot.
            Assert.Equal(Screen.width / 2f - 100, tooltip.localPosition.x);
            // Leaving removes the tooltip within one step.
            moz.OnPointerExit(new PointerEventData(null));
            Engine.Step();
            Assert.Equal(0, mozParent.transform.childCount);
        }

        [Fact]
        public void AttributeWidgetsShowTheValueTheirKeyNamesAsItChanges()
        {
            // The game's boot registers its attribute definitions.
            Boot();
            // A bare entity tree whose entity 1 has Power 2.
            var tree = new RendererTests.Tree();
            tree.Add(new EntityID(1), null, null);
            tree.ModifyAttribute(new EntityID(1), new MutableAttribute<int?>(IronAttributes.Power) { Value = 2 });
            var panel = new GameObject("Power");
            panel.AddComponent<SubscriptionProvider>().Data = tree[new EntityID(1)];
            TMP_Text count = Add<TextMeshProUGUI>("Count", panel.transform);
            // Both the text and the three pips read Power, one pip for each point.
            Add<TMPAttributeRenderer>("CountRenderer", panel.transform, r => { Set(r, "attributeKey", IronAttributes.Power.Key); Set(r, "tmpText", count); });
            var pips = Enumerable.Range(0, 3).Select(i => new GameObject("Pip" + i)).ToArray();
            Add<AttributeValueAsPipsRenderer>("Pips", panel.transform, r => { Set(r, "attributeKey", IronAttributes.Power.Key); Set(r, "visibilityObjects", pips); });
            // Bound before the entity has any Swords.
            TMP_Text swords = Add<TextMeshProUGUI>("Swords", panel.transform);
            Add<TMPAttributeRenderer>("SwordsRenderer", panel.transform, r => { Set(r, "attributeKey", IronAttributes.Swords.Key); Set(r, "tmpText", swords); });
            Engine.Step();
            Assert.Equal("2", count.text);
            // Power 2 lights the first two of the three pips.
            Assert.Equal(new[] { true, true, false }, pips.Select(p => p.activeSelf));

            // Power goes to 3 and Swords is added at 3 after binding. Both texts should update,
            // and all three pips should show.
            tree.ModifyAttribute(new EntityID(1), new MutableAttribute<int?>(IronAttributes.Power) { Value = 3 });
            tree.ModifyAttribute(new EntityID(1), new MutableAttribute<int?>(IronAttributes.Swords) { Value = 3 });
            Engine.Step();
            Assert.Equal(("3", "3"), (count.text, swords.text));
            Assert.All(pips, p => Assert.True(p.activeSelf));
        }
    }
}
