/*
 * Drives the selection UI of an offline match end to end. startMatch builds the match and the
 * scene's selection objects and lets a test lay pieces on the boards, and scene adds the playmat
 * input and dialogs. Most tests then send a selection request into match.Match, click, drag or
 * submit through the widgets, and read the reply from match.Match.Written. Replies are checked for
 * their type, for the request's counter echoed back, and for the entities or values picked. The
 * helpers keep the order the scene needs: boards are filled before the match starts, and dialogs
 * are wired before they are activated.
 */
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
using iron.match.ui;
using IronCanis.match;
using solnerex.core;
using solnerex.core.match;
using Networking.selection.messages;
using Networking.selection.messages.outgoing;
using solnerex.core.match.selection.filtering;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Iron.Tests
{
    public class SelectionTests : EngineTest
    {
        // The offline match as StartOfflineMatch and PlayMatchCommand start it, with the selection
        // objects the playmat scene holds.
        internal static IronOfflineMatch startMatch(params IronPlayerMatchInitData[] seats) => startMatch(null, seats);

        /// <summary>
        /// When a board callback is given, it runs once on each of the three entity trees so the
        /// engine and both client boards start with the same pieces. The seats become the match's
        /// players.
        /// </summary>
        internal static IronOfflineMatch startMatch(Action<Canis.entities.Entities> board, params IronPlayerMatchInitData[] seats)
        {
            // Boot, the queue, the selection objects and the HUD are all built before the match
            // object.
            LandingTests.Boot();
            new GameObject("MatchQueue").AddComponent<MatchQueueProvider>();
            var selection = new GameObject("Selection");
            selection.AddComponent<SelectionProvider>();
            selection.AddComponent<IronSelectionFilter>();
            selection.AddComponent<GestureHintManager>();
            MatchTests.hud();
            var match = new GameObject("Match").AddComponent<IronOfflineMatch>();
            // Every match here uses GameID 5, and only account 1 is passed to InitMatch.
            var initData = new IronMatchInitData(new GameID(5));
            initData.ironPlayers.AddRange(seats);
            match.InitMatch(initData, new[] { new AccountID(1) }, null);
            match.GenerateSerializedGameState();
            // Waits for the match data to initialize before pieces are added to its boards.
            Engine.RunUntil(() => match.MatchData.Initialized, 20);
            // Added to the engine's board and to the client's as the entity commands apply them.
            foreach (var tree in new Canis.entities.Entities[] { match.Match.Entities, match.MatchData.AnimationEntities, match.MatchData.SelectionEntities })
            {
                // A null board callback is skipped.
                board?.Invoke(tree);
            }
            // The match starts only after the boards are filled, and the step lets it begin.
            match.StartCoroutine(match.StartMatch());
            Engine.Step();
            return match;
        }

        /// <summary>
        /// Adds entity id under parent with the given owner (none by default). It introduces the
        /// entity named after its type, with IronType prepended to the given attributes, and
        /// returns a new EntityID built from the same number.
        /// </summary>
        private static EntityID piece(Canis.entities.Entities board, long id, EntityID parent, IronCanis.data.IronTypes type, AccountID owner = null, params Canis.attributes.IAttribute[] attributes)
        {
            board.Add(new EntityID(id), owner, parent);
            board.Introduce(new EntityID(id), type.ToString(), MatchAnimationTests.attributes(attributes.Prepend(IronCanis.data.attributes.IronAttributes.IronType.Factory(type)).ToArray()));
            return new EntityID(id);
        }

        // The playmat scene's input and selection dialogs (the given dialog in its field), and the
        // objects they find.
        private static PlaymatPhysicsInputScene scene(string field = null, SelectionDialog dialog = null)
        {
            // Scene objects the input and dialogs work with, created before them.
            new GameObject("CutScenes").AddComponent<cutscenes.CutSceneManager>();
            new GameObject("Areas").AddComponent<iron.match.entities.AreaEntities>();
            LandingTests.Add<iron.match.renderers.tracks.PowerTracksRenderer>("PowerTracks", null, tracks => PromptTests.Set(tracks, "anim", tracks.gameObject.AddComponent<Animator>()));
            var dialogs = LandingTests.Add<SelectionDialogs>("SelectionDialogs", null, d =>
            {
                // The tag is set in the wire callback, before the dialogs object's first step.
                d.tag = "SelectionDialogs";
                // Only the dialog under test is set; the other dialog fields of SelectionDialogs
                // stay empty.
                if (field != null)
                {
                    PromptTests.Set(d, field, dialog);
                }
            });
            var input = new GameObject("Playmat").AddComponent<iron.match.input.PlaymatPhysicsInput>();
            // One step starts everything built here.
            Engine.Step();
            return new PlaymatPhysicsInputScene(input, dialogs);
        }

        /// <summary>
        /// The playmat input together with the dialogs, plus helpers that click board objects
        /// through the input.
        /// </summary>
        private record PlaymatPhysicsInputScene(iron.match.input.PlaymatPhysicsInput Input, SelectionDialogs Dialogs)
        {
            // The board object that shows the entity.
            public GameObject Show(EntityComponent entity)
            {
                // A new object named after the entity, placed under the input and bound to the
                // entity. Each call makes another one, so clicking the same entity twice binds two
                // objects.
                var shown = new GameObject(entity.EntityName).AddComponent<SubscriptionProvider>();
                shown.transform.SetParent(Input.transform);
                shown.Data = entity;
                return shown.gameObject;
            }

            /// <summary>
            /// The click goes to the input, which reads what was hit from rawPointerPress.
            /// </summary>
            public void Click(GameObject shown) => Input.OnPointerClick(new UnityEngine.EventSystems.PointerEventData(null) { rawPointerPress = shown });

            public void Click(EntityComponent entity) => Click(Show(entity));
        }

        private static T dialog<T>(Action<T> wire = null) where T : SelectionDialog
        {
            // Built through LandingTests.Add under the dialog's type name, and wire sets its
            // fields before it is used.
            var dialog = LandingTests.Add<T>(typeof(T).Name, null, wire);
            // A slide-out dialog stays in the scene and slides in; the others are shown when opened.
            dialog.gameObject.SetActive(dialog is SlideOutSelectionDialog);
            return dialog;
        }

        // The HUD's confirm button (started, its look left out) and the validator it asks.
        private static iron.match.ui.ConfirmSelectionButton confirmButton()
        {
            new GameObject("Validator").AddComponent<ClientSelectionValidator>();
            var confirm = LandingTests.Add<iron.match.ui.ConfirmSelectionButton>("Confirm", null, c => PromptTests.Set(c, "phaseValues", new string[0]));
            Engine.Step();
            // Disabled after its first step, so it keeps its start-up wiring but runs no updates;
            // the tests press it through Event_ConfirmSelection.
            confirm.enabled = false;
            return confirm;
        }

        [Fact]
        public void OrderPickedForTheClickedAreaIsSentToTheRulesEngine()
        {
            // Filled inside the board callback, which runs on each tree; piece builds the same ids
            // 50 to 52 every time.
            EntityID area = null, raid = null, defense = null;
            var match = startMatch(board =>
            {
                area = piece(board, 50, board.Playmat.EntityID, IronCanis.data.IronTypes.Land);
                // The first playmat child with an owner, which is the Stark seat on account 1
                // here.
                var player = board.Playmat.Children.First(p => p.OwningPlayerID != null);
                raid = piece(board, 51, player.EntityID, IronCanis.data.IronTypes.Order, player.OwningPlayerID,
                    IronCanis.data.attributes.IronAttributes.OrderType.Factory(new List<IronCanis.data.OrderTypes> { IronCanis.data.OrderTypes.Raid }));
                defense = piece(board, 52, player.EntityID, IronCanis.data.IronTypes.Order, player.OwningPlayerID,
                    IronCanis.data.attributes.IronAttributes.OrderType.Factory(new List<IronCanis.data.OrderTypes> { IronCanis.data.OrderTypes.Defense }));
            }, new IronPlayerMatchInitData("Stark", new AccountID(1)) { StartingHouse = IronCanis.data.FamilyHouses.Stark });
            // One token prefab from Resources serves for both order kinds.
            var token = Resources.Load<GameObject>("Tests/OrderToken");
            var orders = dialog<AssignOrdersDialog>(d =>
            {
                PromptTests.Set(d, "expandAnimator", d.gameObject.AddComponent<Animator>());
                // Tokens are laid out under the dialog itself, so its child count counts them.
                PromptTests.Set(d, "tokenGrid", d.transform);
                PromptTests.Set(d, "raidPrefab", token);
                PromptTests.Set(d, "defensePrefab", token);
            });
            var board = scene("assignOrdersDialog", orders);

            // A forced AssignOrders request with counter 3. The area is the source, and raid and
            // defense are revealed as its two candidate orders.
            match.Match.Send(new SelectionWithTargetsRequired
            {
                GameID = match.Match.GameID, Counter = 3, TargetType = "AssignOrders", Forced = true,
                TargetMap = { [area] = new Networking.selection.targetinformation.TargetInformation[]
                {
                    new Networking.selection.targetinformation.RevealEntityListTargetInformation
                    {
                        ValidTargets = new[] { raid, defense }, Forced = true, MinimumToSelect = 1, NumberToSelect = 1,
                        RevealEntities = new[] { raid, defense }.ToDictionary(id => id, id => (Canis.attributes.ReadOnlyAttributes)new Canis.attributes.MutableAttributes()),
                    },
                } },
            });
            var provider = solnerex.core.Finder.FindOrThrow<SelectionProvider>();
            Engine.RunUntil(() => provider.CurrentChoice != null, 20);
            // Clicking the area should open the orders dialog and fill it with the two tokens.
            board.Click(match.MatchData.AnimationEntities[area]);
            Engine.RunUntil(() => orders.transform.childCount == 2, 5);
            Engine.Step();

            // The tokens forward their clicks to the playmat input, and the one bound to defense
            // is clicked.
            var tokens = orders.GetComponentsInChildren<iron.match.input.ForwardClickEventsToPlaymatPhysicsInput>();
            var picked = tokens.Single(t => t.GetComponent<SubscriptionProvider>().Data.GetOne<EntityComponent>().EntityID == defense);
            picked.OnPointerClick(new UnityEngine.EventSystems.PointerEventData(null) { rawPointerPress = picked.gameObject });

            // The reply must give the area as source, counter 3, and defense as the single pick.
            var answer = Assert.IsType<SelectionWithTargets>(match.Match.Written.Last());
            Assert.Equal((area, 3), (answer.Selection, answer.Counter));
            Assert.Equal(new[] { defense }, Assert.IsType<Networking.selection.targetresponse.EntityListTargetResponse>(answer.Responses.Single()).Selections);
            // One step later the dialog folds back, so its Expanded flag is off.
            Engine.Step();
            Assert.False(orders.GetComponent<Animator>().GetBool("Expanded"));
        }

        [Fact]
        public void UnitClickedThenDestinationClickedIsTheMoveSentToTheRulesEngine()
        {
            EntityID from = null, to = null, footman = null;
            var match = startMatch(board =>
            {
                from = piece(board, 50, board.Playmat.EntityID, IronCanis.data.IronTypes.Land);
                to = piece(board, 51, board.Playmat.EntityID, IronCanis.data.IronTypes.Land);
                // Footman 52 stands in area from and is owned by account 1.
                footman = piece(board, 52, from, IronCanis.data.IronTypes.Footman, new AccountID(1));
            }, new IronPlayerMatchInitData("Stark", new AccountID(1)) { StartingHouse = IronCanis.data.FamilyHouses.Stark });
            var board = scene();

            // A march resolution that offers the footman alone, with to as the destination.
            match.Match.Send(new IronCanis.networking.messages.MoveSelectionRequired
            {
                GameID = match.Match.GameID, Counter = 6, TargetType = "MarchResolution", Forced = true,
                TargetMap = { new IronCanis.networking.messages.MoveKey
                {
                    entityIds = { footman },
                    targetInfo = new IronCanis.match.targetInformation.IronCombatTargetInformation { ValidTargets = new[] { to }, Forced = true, MinimumToSelect = 1, NumberToSelect = 1 },
                } },
            });
            var provider = solnerex.core.Finder.FindOrThrow<SelectionProvider>();
            Engine.RunUntil(() => provider.CurrentChoice != null, 20);
            // With a single unit in the key, clicking it goes straight to the destination pick.
            board.Click(match.MatchData.AnimationEntities[footman]);
            Assert.IsType<iron.match.selection.nodes.IronCombatTargetInformationNode>(provider.CurrentChoice);
            // Clicking the destination completes the move: destination to, counter 6, and the
            // footman as the only unit.
            board.Click(match.MatchData.AnimationEntities[to]);

            var answer = Assert.IsType<IronCanis.networking.messages.outgoing.MoveSelection>(match.Match.Written.Last());
            Assert.Equal((to, 6), (answer.MoveChoice.destination, answer.Counter));
            Assert.Equal(new[] { footman }, answer.MoveChoice.unitsToMove);
        }

        // Two units offered only together: the first click waits for the second instead of advancing.
        [Fact]
        public void UnitsOfferedTogetherMoveOnlyOnceBothAreClicked()
        {
            EntityID from = null, to = null, footman = null, knight = null;
            var match = startMatch(board =>
            {
                from = piece(board, 50, board.Playmat.EntityID, IronCanis.data.IronTypes.Land);
                to = piece(board, 51, board.Playmat.EntityID, IronCanis.data.IronTypes.Land);
                footman = piece(board, 52, from, IronCanis.data.IronTypes.Footman, new AccountID(1));
                // knight is a second Footman-type piece in the same area.
                knight = piece(board, 53, from, IronCanis.data.IronTypes.Footman, new AccountID(1));
            }, new IronPlayerMatchInitData("Stark", new AccountID(1)) { StartingHouse = IronCanis.data.FamilyHouses.Stark });
            var board = scene();

            match.Match.Send(new IronCanis.networking.messages.MoveSelectionRequired
            {
                GameID = match.Match.GameID, Counter = 6, TargetType = "MarchResolution", Forced = true,
                TargetMap = { new IronCanis.networking.messages.MoveKey
                {
                    // Both units are in one key.
                    entityIds = { footman, knight },
                    targetInfo = new IronCanis.match.targetInformation.IronCombatTargetInformation { ValidTargets = new[] { to }, Forced = true, MinimumToSelect = 1, NumberToSelect = 1 },
                } },
            });
            var provider = solnerex.core.Finder.FindOrThrow<SelectionProvider>();
            Engine.RunUntil(() => provider.CurrentChoice != null, 20);
            // After one unit, the offer stays at the move node and waits for the other.
            board.Click(match.MatchData.AnimationEntities[footman]);
            Assert.IsType<iron.match.selection.nodes.MoveSelectionRequiredNode>(provider.CurrentChoice);
            // The second unit and then the destination; the units come back as footman followed by
            // knight.
            board.Click(match.MatchData.AnimationEntities[knight]);
            board.Click(match.MatchData.AnimationEntities[to]);

            var answer = Assert.IsType<IronCanis.networking.messages.outgoing.MoveSelection>(match.Match.Written.Last());
            Assert.Equal(new[] { footman, knight }, answer.MoveChoice.unitsToMove);
        }

        // The mobile unit picker fills a slot for each unit offered; the move's cancel entity takes none.
        [Fact]
        public void MobileUnitPickerFillsASlotPerUnitAndSkipsTheCancelEntity()
        {
            // Entity 54 is the move's cancel entity, added under the playmat with no attributes.
            EntityID to = null, footman = null, cancel = new EntityID(54);
            var match = startMatch(board =>
            {
                EntityID from = piece(board, 50, board.Playmat.EntityID, IronCanis.data.IronTypes.Land);
                to = piece(board, 51, board.Playmat.EntityID, IronCanis.data.IronTypes.Land);
                footman = piece(board, 52, from, IronCanis.data.IronTypes.Footman, new AccountID(1));
                board.Add(cancel, null, board.Playmat.EntityID);
                board.Introduce(cancel, "CancelEntity", MatchAnimationTests.attributes());
            }, new IronPlayerMatchInitData("Stark", new AccountID(1)) { StartingHouse = IronCanis.data.FamilyHouses.Stark });
            // A single slot for the picker to fill.
            var slot = new GameObject("Slot").AddComponent<SubscriptionProvider>();
            var picker = new GameObject("UnitPicker").AddComponent<iron.match.selection.mobile.MobileUnitSelectionInitializer>();
            PromptTests.Set(picker, "animator", picker.gameObject.AddComponent<Animator>());
            PromptTests.Set(picker, "unitSelectionProviders", new List<SubscriptionProvider> { slot });
            var errors = new List<string>();
            // Records logged exceptions, so an exception that is logged rather than thrown still
            // fails the test.
            Application.logMessageReceived += (message, trace, type) => { if (type == LogType.Exception) errors.Add(message); };
            // One key per unit, each with to as its target, and none of them forced.
            IronCanis.networking.messages.MoveKey key(EntityID unit) => new IronCanis.networking.messages.MoveKey
            {
                entityIds = { unit },
                targetInfo = new IronCanis.match.targetInformation.IronCombatTargetInformation { ValidTargets = new[] { to }, MinimumToSelect = 1, NumberToSelect = 1 },
            };

            // A request that is not forced, with keys for the footman and for the cancel entity.
            match.Match.Send(new IronCanis.networking.messages.MoveSelectionRequired
            {
                GameID = match.Match.GameID, Counter = 6, TargetType = "MarchResolution", TargetMap = { key(footman), key(cancel) },
            });
            var provider = solnerex.core.Finder.FindOrThrow<SelectionProvider>();
            Engine.RunUntil(() => provider.CurrentChoice != null, 20);
            // The extra step lets the picker react to the open offer.
            Engine.Step();

            // The picker should be on and its slot active and filled with the footman's type, with
            // no exception logged.
            Assert.True(picker.GetComponent<Animator>().GetBool("On"));
            Assert.True(slot.gameObject.activeSelf);
            Assert.Equal(IronCanis.data.IronTypes.Footman, slot.Data.GetOne<iron.match.selection.mobile.MobileUnitSelectionDataComponent>().UnitType);
            Assert.Empty(errors);
        }

        // The unit the player clicked to pick its area is picked again when the march is resolved; a
        // click on the last picked unit steps back; confirming the refused move shows its reason and
        // sends nothing, and dismissing it sends the cancel.
        [Fact]
        public void MoveReplaysTheCachedUnitStepsBackAndConfirmingARefusedMoveShowsItsReason()
        {
            // Entity 53 is the cancel entity, here with IronType None.
            EntityID from = null, to = null, footman = null, cancel = new EntityID(53);
            var match = startMatch(board =>
            {
                from = piece(board, 50, board.Playmat.EntityID, IronCanis.data.IronTypes.Land);
                to = piece(board, 51, board.Playmat.EntityID, IronCanis.data.IronTypes.Land);
                // This footman is of type Unit.
                footman = piece(board, 52, from, IronCanis.data.IronTypes.Unit, new AccountID(1));
                var values = new Canis.attributes.MutableAttributes();
                values.Set(IronCanis.data.attributes.IronAttributes.IronType.Factory(IronCanis.data.IronTypes.None));
                board.Add(cancel, null, board.Playmat.EntityID);
                board.Introduce(cancel, "CancelEntity", values);
            }, new IronPlayerMatchInitData("Stark", new AccountID(1)) { StartingHouse = IronCanis.data.FamilyHouses.Stark });
            var board = scene();
            // The PromptTests prompter catches the fail-feedback prompt.
            var prompter = PromptTests.Prompter();
            var confirm = confirmButton();
            var provider = solnerex.core.Finder.FindOrThrow<SelectionProvider>();
            // First a March pick with area from as the source and to as the target, counter 5.
            match.Match.Send(new SelectionWithTargetsRequired
            {
                GameID = match.Match.GameID, Counter = 5, TargetType = "March", TargetMap = { [from] = new Networking.selection.targetinformation.TargetInformation[]
                {
                    new Networking.selection.targetinformation.EntityListTargetInformation { ValidTargets = new[] { to }, MinimumToSelect = 1, NumberToSelect = 1 },
                } },
            });
            Engine.RunUntil(() => provider.CurrentChoice != null, 20);
            // Clicking the footman picks its area, from, and remembers the unit.
            board.Click(match.MatchData.AnimationEntities[footman]);

            // Then the forced march resolution, counter 6, with an invalid-location reason key. It
            // has one key for the footman and one for the cancel entity, which has no targets.
            match.Match.Send(new IronCanis.networking.messages.MoveSelectionRequired
            {
                GameID = match.Match.GameID, Counter = 6, TargetType = "MarchResolution", Forced = true,
                IsInvalidLoc = new LocalizableText("IronCanis.match.actions.MarchResolution.InvalidSupplyAt"),
                TargetMap =
                {
                    new IronCanis.networking.messages.MoveKey { entityIds = { footman }, targetInfo = new IronCanis.match.targetInformation.IronCombatTargetInformation { ValidTargets = new[] { to }, Forced = true, MinimumToSelect = 1, NumberToSelect = 1 } },
                    new IronCanis.networking.messages.MoveKey { entityIds = { cancel }, targetInfo = new Networking.selection.targetinformation.EntityListTargetInformation { ValidTargets = new EntityID[0] } },
                },
            });
            // The remembered footman is picked again on its own, so the flow lands on its
            // destination pick.
            Engine.RunUntil(() => provider.CurrentChoice is iron.match.selection.nodes.IronCombatTargetInformationNode, 20);
            var move = Assert.IsType<iron.match.selection.nodes.MoveSelectionRequiredNode>(provider.CurrentOffer);
            Assert.True(move.IsSelected(footman));
            // Clicking the last picked unit again steps back to the move node, which is now empty.
            board.Click(match.MatchData.AnimationEntities[footman]);
            Assert.Same(move, provider.CurrentChoice);
            Assert.True(move.IsEmpty());

            // Confirming the empty move is refused: the fail prompt appears and nothing is
            // written, not even the earlier March pick.
            confirm.Event_ConfirmSelection();
            Engine.RunUntil(() => PromptTests.Shown<iron.client.prompt.behaviours.FailFeedbackPromptBehaviour>(prompter) != null, 10);
            Assert.Empty(match.Match.Written);
            // Dismissing the prompt sends the only reply, a MoveSelection with no move choice and
            // counter 6.
            PromptTests.Shown<iron.client.prompt.behaviours.FailFeedbackPromptBehaviour>(prompter).Event_Dismiss();

            var answer = Assert.IsType<IronCanis.networking.messages.outgoing.MoveSelection>(match.Match.Written.Single());
            Assert.Equal((null, 6), (answer.MoveChoice, answer.Counter));
        }

        [Fact]
        public void HouseCardDraggedIntoTheDropAreaIsSentToTheRulesEngine()
        {
            EntityID player = null, card = null;
            var match = startMatch(board =>
            {
                // Card 50, a Commander owned by account 1, is held by the first player with an
                // owner.
                player = board.Playmat.Children.First(p => p.OwningPlayerID != null).EntityID;
                card = piece(board, 50, player, IronCanis.data.IronTypes.Commander, new AccountID(1));
            }, new IronPlayerMatchInitData("Stark", new AccountID(1)) { StartingHouse = IronCanis.data.FamilyHouses.Stark });
            // Tagged MainCamera so Camera.main returns it; a new camera sits at the origin and
            // looks along +z.
            var camera = new GameObject("Camera") { tag = "MainCamera" }.AddComponent<Camera>();
            // The drop box is centred at (0, -3, 10) with size 4 by 2 by 2, so it spans y from -4
            // to -2 at depths 9 to 11.
            var dropArea = new GameObject("DropArea").AddComponent<BoxCollider>();
            dropArea.transform.position = new Vector3(0, -3, 10);
            dropArea.size = new Vector3(4, 2, 2);
            iron.match.input.DraggableCard draggable = null;
            var cards = dialog<HouseCardChoiceDialog>(d =>
            {
                var cardList = new GameObject("Cards").transform;
                cardList.SetParent(d.transform);
                // The card list sits above the drop box, at y 2 and the same depth.
                cardList.position = new Vector3(0, 2, 10);
                // The one shown card gets an Animator, a collider, and a DraggableCard whose drop
                // collider is the box above.
                var shown = LandingTests.Add<SubscriptionProvider>("Card", cardList);
                shown.gameObject.AddComponent<Animator>();
                shown.gameObject.AddComponent<BoxCollider>();
                draggable = shown.gameObject.AddComponent<iron.match.input.DraggableCard>();
                PromptTests.Set(draggable, "dropCollider", dropArea);
                // A fan view over the card list is set on the dialog along with the list and its
                // one card.
                var fan = d.gameObject.AddComponent<iron.match.renderers.cards.FanViewRenderer>();
                PromptTests.Set(fan, "container", cardList);
                PromptTests.Set(d, "fanView", fan);
                PromptTests.Set(d, "cardList", cardList);
                PromptTests.Set(d, "cards", new[] { shown });
            });
            scene("houseCardChoiceDialog", cards);

            // A forced CombatCardAssignments request with counter 8. The player is the source, and
            // the card is its only candidate.
            match.Match.Send(new SelectionWithTargetsRequired
            {
                GameID = match.Match.GameID, Counter = 8, TargetType = "CombatCardAssignments", Forced = true, IgnoreFirst = true,
                TargetMap = { [player] = new Networking.selection.targetinformation.TargetInformation[]
                {
                    new Networking.selection.targetinformation.RevealEntityListTargetInformation
                    {
                        ValidTargets = new[] { card }, Forced = true, MinimumToSelect = 1, NumberToSelect = 1,
                        RevealEntities = new Dictionary<EntityID, Canis.attributes.ReadOnlyAttributes> { [card] = new Canis.attributes.MutableAttributes() },
                    },
                } },
            });
            // Waits for the card to be shown, then steps once before the drag.
            Engine.RunUntil(() => draggable.gameObject.activeInHierarchy, 20);
            Engine.Step();
            // At the camera's default 60 degree field of view, the half height at depth 10 is
            // about 5.77. A pointer at 20% of the screen height therefore aims about 3.46 below
            // centre, inside the box's -4 to -2.
            var drag = new UnityEngine.EventSystems.PointerEventData(null) { pressEventCamera = camera, position = new Vector2(Screen.width * 0.5f, Screen.height * 0.2f) };
            // Begin, one drag, a step, then the end of the drag: dropping over the box should send
            // the card as the pick.
            draggable.OnBeginDrag(drag);
            draggable.OnDrag(drag);
            Engine.Step();
            draggable.OnEndDrag(drag);
            Engine.Step();

            // The reply must give the player as source, counter 8, and the card as the only
            // selection.
            var answer = Assert.IsType<SelectionWithTargets>(match.Match.Written.Last());
            Assert.Equal((player, 8), (answer.Selection, answer.Counter));
            Assert.Equal(new[] { card }, Assert.IsType<Networking.selection.targetresponse.EntityListTargetResponse>(answer.Responses.Single()).Selections);
        }

        [Fact]
        public void BidSetOnTheSliderIsSubmittedToTheRulesEngineAndTheResultsAreShown()
        {
            var match = startMatch(board =>
            {
                // The opponent is the seat on account 2, and a PowerPool entity with no attributes
                // is added under it.
                var opponent = board.Playmat.Children.First(p => p.OwningPlayerID == new AccountID(2)).EntityID;
                board.Add(new EntityID(50), null, opponent);
                board.Introduce(new EntityID(50), "PowerPool", new Canis.attributes.MutableAttributes());
                // Bid amounts are 1 for the opponent and 3 for account 1.
                foreach (var (player, amount) in new[] { (opponent, 1), (board.Playmat.Children.First(p => p.OwningPlayerID == new AccountID(1)).EntityID, 3) })
                {
                    board.ModifyAttribute(player, IronCanis.data.attributes.IronAttributes.BidAmount.Factory(amount));
                }
                // SelectionPhase 1 and the Fiefdom track being bid on are set on the playmat.
                board.ModifyAttribute(board.Playmat.EntityID, IronCanis.data.attributes.IronAttributes.SelectionPhase.Factory(1));
                board.ModifyAttribute(board.Playmat.EntityID, IronCanis.data.attributes.IronAttributes.CurrentlyBiddingOnTrack.Factory(IronCanis.data.Tracks.Fiefdom));
            }, new IronPlayerMatchInitData("Stark", new AccountID(1)) { StartingHouse = IronCanis.data.FamilyHouses.Stark },
               new IronPlayerMatchInitData("Lannister", new AccountID(2)) { StartingHouse = IronCanis.data.FamilyHouses.Lannister });
            // RemainingActions is disabled once wired, yet its text is still expected to show the
            // continue line later.
            var remaining = new GameObject("RemainingText").AddComponent<TextMeshProUGUI>();
            var confirm = LandingTests.Add<iron.match.ui.ConfirmSelectionButton>("Confirm", null, c => { PromptTests.Set(c, "anim", c.gameObject.AddComponent<Animator>()); c.enabled = false; });
            LandingTests.Add<iron.match.ui.RemainingActions>("RemainingActions", null, r =>
            {
                PromptTests.Set(r, "remainingActionText", remaining);
                PromptTests.Set(r, "confirmSelection", confirm);
                r.enabled = false;
            });
            // The dialog comes from the Tests/BidOnTrackDialog prefab, which holds the Slider,
            // text and Animator read below.
            var bid = UnityEngine.Object.Instantiate(Resources.Load<GameObject>("Tests/BidOnTrackDialog")).GetComponent<BidOnTrackDialog>();
            var revealed = new GameObject("Revealed").AddComponent<TextMeshProUGUI>();
            // A player renderer for Lannister under the dialog, whose bid reveal goes to revealed.
            var lannister = LandingTests.Add<BidOnTrackPlayerRenderer>("Lannister", bid.transform, r =>
            {
                PromptTests.Set(r, "playerAnimator", r.gameObject.AddComponent<Animator>());
                PromptTests.Set(r, "bidText", r.gameObject.AddComponent<TextMeshProUGUI>());
                PromptTests.Set(r, "bidRevealText", revealed);
                PromptTests.Set(r, "house", IronCanis.data.FamilyHouses.Lannister);
            });
            PromptTests.Set(bid, "playerRenderers", new[] { lannister });
            // Two house sprite slots under the dialog for the track renderer, each given an Image
            // below.
            PromptTests.Set(bid.GetComponent<BidOnTrackDialogTrackRenderer>(), "houseSprites", new[] { "Slot0", "Slot1" }.Select(slot =>
                LandingTests.Add<SubscriptionProvider>(slot, bid.transform).gameObject.AddComponent<iron.match.renderers.player.HouseUISprite>()).ToArray());
            foreach (var sprite in bid.GetComponentsInChildren<iron.match.renderers.player.HouseUISprite>())
            {
                PromptTests.Set(sprite, "houseImage", sprite.gameObject.AddComponent<Image>());
            }
            scene("bidOnTrackDialog", bid);

            // The players have no hidden elements, as in every match the rules engine starts.
            match.Match.Send(new IntChoiceRequired { GameID = match.Match.GameID, Counter = 5, Kind = "BidOnTrackFiefdom", MinAmount = 0, MaxAmount = 4, Forced = true });
            // MaxAmount 4 becomes the slider's maximum, and the kind BidOnTrackFiefdom gives the
            // Fiefdoms prompt.
            Engine.RunUntil(() => bid.GetComponent<Slider>().maxValue == 4, 20);
            Assert.Equal("Bid for the Fiefdoms track.", bid.GetComponent<TMP_Text>().text);
            // Sets 3 on the slider and submits. The reply should be IntChoice 3 with counter 5,
            // and the dialog's BidPlaced flag should be set.
            bid.GetComponent<Slider>().value = 3;
            bid.Event_SubmitBid();

            var answer = Assert.IsType<IntChoice>(match.Match.Written.Last());
            Assert.Equal((3, 5), (answer.Choice, answer.Counter));
            Assert.True(bid.GetComponent<Animator>().GetBool("BidPlaced"));

            // The resolution gives Stark a bid of 3 and Lannister a bid of 1.
            match.Match.Send(new Canis.messages.effect.EffectPlayed { GameID = match.Match.GameID, EffectMessage = new IronCanis.networking.messages.effect.BiddingResolutionEffect
            {
                orderedHouses = new List<IronCanis.networking.messages.effect.HouseBid>
                {
                    new IronCanis.networking.messages.effect.HouseBid { FamilyHouse = IronCanis.data.FamilyHouses.Stark, Amount = 3 },
                    new IronCanis.networking.messages.effect.HouseBid { FamilyHouse = IronCanis.data.FamilyHouses.Lannister, Amount = 1 },
                },
            } });
            // Lannister's renderer reveals 1, the dialog's own text shows 3, and the remaining
            // text asks for a click.
            Engine.RunUntil(() => revealed.text == "1", 10);
            Assert.Equal(("1", "3", "Click to continue."), (revealed.text, bid.GetComponent<TMP_Text>().text, remaining.text));
            // Pressing Space continues and clears the remaining text.
            Input.SetKey(KeyCode.Space, true);
            Engine.Step();
            Assert.Equal("", remaining.text);

            // The next bid opens the dialog again.
            match.Match.Send(new IntChoiceRequired { GameID = match.Match.GameID, Counter = 6, Kind = "BidOnTrackKingsCourt", MinAmount = 0, MaxAmount = 2, Forced = true });
            // The next request is counter 6 on the King's Court track, with a maximum of 2.
            Assert.True(Engine.RunUntil(() => bid.GetComponent<Slider>().maxValue == 2, 20));
        }

        [Fact]
        public void WildlingBidIsSubmittedAndTheResolutionShowsTheNightsWatchTotal()
        {
            EntityID card = null;
            var match = startMatch(board =>
            {
                // SelectionPhase 2 on the playmat, and a Wildlings card 50 under it.
                board.ModifyAttribute(board.Playmat.EntityID, IronCanis.data.attributes.IronAttributes.SelectionPhase.Factory(2));
                card = piece(board, 50, board.Playmat.EntityID, IronCanis.data.IronTypes.Wildlings);
            }, new IronPlayerMatchInitData("Stark", new AccountID(1)) { StartingHouse = IronCanis.data.FamilyHouses.Stark });
            // The PresentOverlord prefab is instantiated before the dialog.
            UnityEngine.Object.Instantiate(Resources.Load<GameObject>("Tests/PresentOverlord"));
            var bid = UnityEngine.Object.Instantiate(Resources.Load<GameObject>("Tests/WildlingBidDialog")).GetComponent<WildlingBidDialog>();
            var nightsWatch = new GameObject("NightsWatch").AddComponent<TextMeshProUGUI>();
            // The Night's Watch total appears in this text.
            PromptTests.Set(bid, "nightsWatchScore", nightsWatch);
            scene("wildlingBidDialog", bid);

            // A forced wildling bid from 0 to 5 with counter 7; the slider's maximum follows
            // MaxAmount.
            match.Match.Send(new IntChoiceRequired { GameID = match.Match.GameID, Counter = 7, Kind = "BidOnTrackWildling", MinAmount = 0, MaxAmount = 5, Forced = true });
            Engine.RunUntil(() => bid.GetComponent<Slider>().maxValue == 5, 20);
            // The bid raises the chat on the playmat's player panels.
            Assert.True(MatchAnimationTests.field<List<Animator>>(Finder.FindOrThrow<PlayerHudController>(), "playerAnimators")[0].GetBool("WildlingBid"));
            // Submits 2, so the reply should be IntChoice 2 with counter 7.
            bid.GetComponent<Slider>().value = 2;
            bid.Event_SubmitBid();

            var answer = Assert.IsType<IntChoice>(match.Match.Written.Last());
            Assert.Equal((2, 7), (answer.Choice, answer.Counter));
            // The resolution scores 2 for account 1 and 3 for account 2, so the Night's Watch
            // total reads 5.
            match.Match.Send(new Canis.messages.effect.EffectPlayed { GameID = match.Match.GameID, EffectMessage = new IronCanis.networking.messages.effect.WildlingResolutionEffect
            {
                wildlingCard = card,
                playerScores = new Dictionary<AccountID, int> { [new AccountID(1)] = 2, [new AccountID(2)] = 3 },
            } });
            Engine.RunUntil(() => nightsWatch.text == "5", 10);
            // Checked again because the result of the RunUntil above is not asserted.
            Assert.Equal("5", nightsWatch.text);
        }

        [Fact]
        public void ClickOnNothingBacksOutOfThePickAndTheHintedAreaIsPickedInstead()
        {
            EntityID first = null, second = null, target = null, elsewhere = null;
            var match = startMatch(board =>
            {
                // Four lands: first and second are sources, target is their shared target, and
                // elsewhere is neither.
                first = piece(board, 50, board.Playmat.EntityID, IronCanis.data.IronTypes.Land);
                second = piece(board, 51, board.Playmat.EntityID, IronCanis.data.IronTypes.Land);
                target = piece(board, 52, board.Playmat.EntityID, IronCanis.data.IronTypes.Land);
                elsewhere = piece(board, 53, board.Playmat.EntityID, IronCanis.data.IronTypes.Land);
            }, new IronPlayerMatchInitData("Stark", new AccountID(1)) { StartingHouse = IronCanis.data.FamilyHouses.Stark });
            var board = scene();
            var entities = match.MatchData.AnimationEntities;
            // Only second gets a shown object in advance, with a hint animator through
            // SelectionEntity; the others are shown when clicked.
            var secondShown = board.Show(entities[second]);
            var hint = secondShown.AddComponent<Animator>();
            PromptTests.Set(secondShown.AddComponent<SelectionEntity>(), "hintAnimator", hint);
            Networking.selection.targetinformation.TargetInformation[] toTarget() => new[]
            {
                new Networking.selection.targetinformation.EntityListTargetInformation { ValidTargets = new[] { target }, MinimumToSelect = 1, NumberToSelect = 1 },
            };

            // A Raid request with counter 2, not forced, in which both first and second lead to
            // target.
            match.Match.Send(new SelectionWithTargetsRequired
            {
                GameID = match.Match.GameID, Counter = 2, TargetType = "Raid", TargetMap = { [first] = toTarget(), [second] = toTarget() },
            });
            var provider = solnerex.core.Finder.FindOrThrow<SelectionProvider>();
            Engine.RunUntil(() => provider.CurrentChoice != null, 20);
            Engine.Step();
            // Once the offer opens, second's hint is on.
            Assert.True(hint.GetBool("IsHinted"));
            board.Click(entities[first]);
            Assert.IsType<iron.match.selection.nodes.EntityListTargetInformationNode>(provider.CurrentChoice);
            // Clicking elsewhere, which is not a valid target, backs out to the offer.
            board.Click(entities[elsewhere]);
            Assert.Same(provider.CurrentOffer, provider.CurrentChoice);
            // Clicking second's hinted object and then target answers with second.
            board.Click(secondShown);
            board.Click(entities[target]);

            // Single holds because the pick from first that was backed out sent nothing.
            var answer = Assert.IsType<SelectionWithTargets>(match.Match.Written.Single());
            Assert.Equal(second, answer.Selection);
            Assert.Equal(new[] { target }, Assert.IsType<Networking.selection.targetresponse.EntityListTargetResponse>(answer.Responses.Single()).Selections);
        }

        [Fact]
        public void MusterAreaClickedOnTheMapIsTheChoiceSentToTheRulesEngine()
        {
            EntityID castle = null;
            // One land, 50, serves as the castle.
            var match = startMatch(board => castle = piece(board, 50, board.Playmat.EntityID, IronCanis.data.IronTypes.Land),
                new IronPlayerMatchInitData("Stark", new AccountID(1)) { StartingHouse = IronCanis.data.FamilyHouses.Stark });
            var board = scene();

            // A Muster choice whose one option is the castle's id as text, so clicking the castle
            // on the map answers it.
            match.Match.Send(new CustomChoiceRequired
            {
                GameID = match.Match.GameID, Counter = 3, Kind = "Muster", Forced = true,
                Choices = new List<LocalizableText> { new LocalizableText(castle.ToString()) },
            });
            var provider = solnerex.core.Finder.FindOrThrow<SelectionProvider>();
            Engine.RunUntil(() => provider.CurrentChoice != null, 20);
            board.Click(match.MatchData.AnimationEntities[castle]);

            // The choice must be that same text with counter 3, and it must be the only reply.
            var answer = Assert.IsType<CustomChoice>(match.Match.Written.Single());
            Assert.Equal((castle.ToString(), 3), (answer.Choice, answer.Counter));
        }

        [Fact]
        public void WesterosCardClickedInItsDeckIsSentToTheRulesEngine()
        {
            EntityID player = null, winter = null, summer = null;
            var match = startMatch(board =>
            {
                player = board.Playmat.Children.First(p => p.OwningPlayerID != null).EntityID;
                // Two cards, winter 50 and summer 51, of type None under the playmat.
                winter = piece(board, 50, board.Playmat.EntityID, IronCanis.data.IronTypes.None);
                summer = piece(board, 51, board.Playmat.EntityID, IronCanis.data.IronTypes.None);
            }, new IronPlayerMatchInitData("Stark", new AccountID(1)) { StartingHouse = IronCanis.data.FamilyHouses.Stark });
            var shown = new List<SubscriptionProvider>();
            var westeros = dialog<WesterosCardChoiceDialog>(d =>
            {
                var cardList = new GameObject("Cards").transform;
                cardList.SetParent(d.transform);
                // Two card slots, each a SubscriptionProvider in its own holder under the card
                // list, made clickable.
                foreach (var slot in new[] { "Card0", "Card1" })
                {
                    var holder = new GameObject("Holder").transform;
                    holder.SetParent(cardList);
                    var card = LandingTests.Add<SubscriptionProvider>(slot, holder);
                    card.gameObject.AddComponent<iron.match.input.ClickableCard>();
                    shown.Add(card);
                }
                PromptTests.Set(d, "animator", d.gameObject.AddComponent<Animator>());
                // The paging buttons only need to exist as objects.
                foreach (var button in new[] { "buttonNext", "buttonPrev", "buttonBacker" })
                {
                    PromptTests.Set(d, button, new GameObject(button));
                }
                PromptTests.Set(d, "cardList", cardList);
                PromptTests.Set(d, "cards", shown.ToArray());
            });
            scene("westerosCardChoiceDialog", westeros);
            // The revealed attributes of a card: Phase 1 and the given name.
            Canis.attributes.ReadOnlyAttributes card(string name)
            {
                var attributes = new Canis.attributes.MutableAttributes();
                attributes.Set(IronCanis.data.attributes.IronAttributes.Phase.Factory(1));
                attributes.Set(Canis.attributes.TCAttributes.Name.Factory(new LocalizableText(name)));
                return attributes;
            }

            // A forced WesterosCardAssignment with counter 4: the player picks one of winter and
            // summer, both revealed.
            match.Match.Send(new SelectionWithTargetsRequired
            {
                GameID = match.Match.GameID, Counter = 4, TargetType = "WesterosCardAssignment", Forced = true, IgnoreFirst = true,
                TargetMap = { [player] = new Networking.selection.targetinformation.TargetInformation[]
                {
                    new Networking.selection.targetinformation.RevealEntityListTargetInformation
                    {
                        ValidTargets = new[] { winter, summer }, Forced = true, MinimumToSelect = 1, NumberToSelect = 1,
                        RevealEntities = new Dictionary<EntityID, Canis.attributes.ReadOnlyAttributes> { [winter] = card("winter"), [summer] = card("summer") },
                    },
                } },
            });
            Engine.RunUntil(() => westeros.gameObject.activeSelf, 20);
            // Once the dialog is open, the slot bound to winter is clicked.
            var picked = shown.Single(c => c.Data.GetOne<EntityComponent>().EntityID == winter);
            picked.GetComponent<iron.match.input.ClickableCard>().OnPointerClick(new UnityEngine.EventSystems.PointerEventData(null));
            Engine.Step();

            // The reply lists winter alone, and after one step the dialog is closed.
            var answer = Assert.IsType<SelectionWithTargets>(match.Match.Written.Last());
            Assert.Equal(new[] { winter }, Assert.IsType<Networking.selection.targetresponse.EntityListTargetResponse>(answer.Responses.Single()).Selections);
            Assert.False(westeros.gameObject.activeSelf);
        }

        [Fact]
        public void AeronDamphairDialogShowsBothCombatScoresAndSendsTheStrengthPicked()
        {
            var match = startMatch(board =>
            {
                // Cards with Strength 2 for the attacker and 3 for the defender.
                var attacking = piece(board, 50, board.Playmat.EntityID, IronCanis.data.IronTypes.Commander, null, IronCanis.data.attributes.IronAttributes.Strength.Factory(2));
                var defending = piece(board, 51, board.Playmat.EntityID, IronCanis.data.IronTypes.Commander, null, IronCanis.data.attributes.IronAttributes.Strength.Factory(3));
                // CombatInfo has account 1 attacking from 3 and account 2 defending from 4, with
                // those cards.
                board.ModifyAttribute(board.Playmat.EntityID, IronCanis.data.attributes.IronAttributes.CombatInfo.Factory(new IronCanis.data.CombatInfo
                {
                    Attacker = new AccountID(1), Defender = new AccountID(2), InitialAttackingStrength = 3, InitialDefendingStrength = 4,
                    AttackingCard = attacking, DefendingCard = defending,
                }));
            }, new IronPlayerMatchInitData("Stark", new AccountID(1)) { StartingHouse = IronCanis.data.FamilyHouses.Stark },
               new IronPlayerMatchInitData("Lannister", new AccountID(2)) { StartingHouse = IronCanis.data.FamilyHouses.Lannister });
            var texts = new Dictionary<string, TMP_Text>();
            var aeron = dialog<ADWDAeronDamphairDialog>(d =>
            {
                PromptTests.Set(d, "expandAnimator", d.gameObject.AddComponent<Animator>());
                PromptTests.Set(d, "strengthSlider", d.gameObject.AddComponent<Slider>());
                // Each of the four texts is wired to its field and kept in texts under the field's
                // name.
                foreach (var field in new[] { "attackerName", "attackerStrength", "defenderName", "defenderStrength" })
                {
                    PromptTests.Set(d, field, texts[field] = new GameObject(field).AddComponent<TextMeshProUGUI>());
                }
            });
            scene("adwdAeronDamphairDialog", aeron);

            // MaxAmount 3 sets the slider's maximum.
            match.Match.Send(new IntChoiceRequired { GameID = match.Match.GameID, Counter = 2, Kind = "ADWD_AeronDamphairAbility", MinAmount = 0, MaxAmount = 3, Forced = true });
            Engine.RunUntil(() => aeron.GetComponent<Slider>().maxValue == 3, 20);
            // Each total is initial strength plus card strength: 3 + 2 = 5 for Stark and 4 + 3 = 7
            // for Lannister.
            Assert.Equal(("Stark", "5", "Lannister", "7"), (texts["attackerName"].text, texts["attackerStrength"].text, texts["defenderName"].text, texts["defenderStrength"].text));
            // Picks 2, so the reply should be IntChoice 2 with counter 2.
            aeron.GetComponent<Slider>().value = 2;
            aeron.Event_SubmitStrength();

            var answer = Assert.IsType<IntChoice>(match.Match.Written.Last());
            Assert.Equal((2, 2), (answer.Choice, answer.Counter));
        }

        [Fact]
        public void CustomChoicePickedInItsDialogIsAnsweredToTheRulesEngine()
        {
            var match = startMatch();
            // Inactive until a choice opens it.
            var dialogObject = new GameObject("CustomChoiceDialog");
            dialogObject.SetActive(false);
            var dialog = dialogObject.AddComponent<CustomChoiceDialog>();
            // A button template with a label; it is not under the dialog, so the button lookup
            // below does not count it.
            var template = new GameObject("Button").AddComponent<Button>();
            new GameObject("Label").AddComponent<TextMeshProUGUI>().transform.SetParent(template.transform);
            PromptTests.Set(dialog, "buttonTemplate", template);
            PromptTests.Set(dialog, "buttonParent", dialogObject.transform);
            scene("customChoiceDialog", dialog);

            var provider = solnerex.core.Finder.FindOrThrow<SelectionProvider>();

            // The dialog opens again for the match's next choice, its pooled buttons shown again.
            foreach (var (counter, choice) in new[] { (4, "choice.b"), (5, "choice.c") })
            {
                // Counters 4 and then 5, with a different second option in each round.
                match.Match.Send(new CustomChoiceRequired
                {
                    GameID = match.Match.GameID, Counter = counter, Kind = "Test", Forced = true,
                    Choices = new List<LocalizableText> { new LocalizableText("choice.a"), new LocalizableText(choice) },
                });
                Assert.True(Engine.RunUntil(() => dialogObject.activeSelf, 20));

                var buttons = dialogObject.GetComponentsInChildren<Button>().ToList();
                // The second button carries the second option, and clicking it answers that option
                // with the round's counter.
                Assert.Equal(choice, buttons[1].GetComponentInChildren<TMP_Text>().text);
                dialog.Event_Click(buttons[1]);

                var answer = Assert.IsType<CustomChoice>(match.Match.Written.Last());
                Assert.Equal((choice, counter), (answer.Choice, answer.Counter));
                // Answering clears the offer, and the dialog closes before the next round.
                Assert.Null(provider.CurrentOffer);
                Assert.True(Engine.RunUntil(() => !dialogObject.activeSelf, 20));
            }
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
            // Two house tokens under the dialog, set as its houseTokens.
            var tokens = new[] { new GameObject("Token0"), new GameObject("Token1") }
                .Select(token => { token.transform.SetParent(dialogObject.transform); return token.AddComponent<SubscriptionProvider>(); }).ToArray();
            PromptTests.Set(dialog, "houseTokens", tokens);
            scene("selectWinnerOrLoserDialog", dialog);
            var players = match.MatchData.AnimationEntities.AllPlayers().Select(player => player.EntityID).ToList();

            // A SelectWinner reorder with counter 9 over both players.
            match.Match.Send(new ReorderTargetsRequired
            {
                GameID = match.Match.GameID, Counter = 9, TargetType = "SelectWinner",
                targetList = new List<List<EntityID>> { players },
            });
            var provider = solnerex.core.Finder.FindOrThrow<SelectionProvider>();
            Engine.RunUntil(() => dialogObject.activeSelf, 20);
            // Token 1's entity is read once the dialog is open, and then token 1 is clicked.
            EntityID second = tokens[1].Data.GetOne<solnerex.core.match.EntityComponent>().EntityID;
            dialog.OnPointerClick(new UnityEngine.EventSystems.PointerEventData(null) { rawPointerPress = tokens[1].gameObject });

            // The reply must start with that entity, hold two entries, and name the playmat as its
            // source.
            var answer = Assert.IsType<ReorderTargets>(match.Match.Written.Last());
            Assert.Equal(second, answer.Order[0]);
            Assert.Equal(2, answer.Order.Count);
            Assert.Equal(match.MatchData.AnimationEntities.Playmat.EntityID, answer.Source);
        }
    
        // A track tie-breaker: the tied house's token dropped on the other's trades their places, and
        // the confirmed order reaches the rules engine.
        [Fact]
        public void TiedHouseDraggedOntoTheOtherIsTheOrderTheRulesEngineReceives()
        {
            var match = startMatch(
                new IronPlayerMatchInitData("Stark", new AccountID(1)) { StartingHouse = IronCanis.data.FamilyHouses.Stark },
                new IronPlayerMatchInitData("Lannister", new AccountID(2)) { StartingHouse = IronCanis.data.FamilyHouses.Lannister });
            var tokens = new List<ReorderTargetsToken>();
            var reorder = dialog<ReorderTargetsDialog>(d =>
            {
                var row = new GameObject("Row").transform;
                row.SetParent(d.transform);
                foreach (var name in new[] { "Token0", "Token1" })
                {
                    // Two tokens in a row, each an Image with a hint Image and no house sprites.
                    var token = LandingTests.Add<Image>(name, row).gameObject.AddComponent<ReorderTargetsToken>();
                    PromptTests.Set(token, "hint", LandingTests.Add<Image>("Hint", token.transform));
                    PromptTests.Set(token, "houseSprites", new iron.match.renderers.player.HouseSpritePair[0]);
                    tokens.Add(token);
                }
                PromptTests.Set(d, "promptHeader", d.gameObject.AddComponent<TextMeshProUGUI>());
                PromptTests.Set(d, "reorderTokens", tokens.ToArray());
                // A single tie group colour.
                PromptTests.Set(d, "tieGroupColors", new[] { Color.white });
            });
            scene("reorderTargetsDialog", reorder);
            var confirm = confirmButton();
            var players = match.MatchData.AnimationEntities.AllPlayers().Select(player => player.EntityID).ToList();

            // A tie-breaker for the Iron Throne with counter 4 over both players.
            match.Match.Send(new ReorderTargetsRequired
            {
                GameID = match.Match.GameID, Counter = 4, TargetType = "TrackSelectionTieBreakerIronThrone", Prompt = new LocalizableTextVariables("tie.ironthrone"),
                targetList = new List<List<EntityID>> { players },
            });
            Engine.RunUntil(() => reorder.gameObject.activeSelf, 20);
            // Token 0 is dragged with the pointer over token 1, and the drop goes through the
            // dialog.
            var drag = new UnityEngine.EventSystems.PointerEventData(null)
            {
                pointerDrag = tokens[0].gameObject,
                pointerCurrentRaycast = new UnityEngine.EventSystems.RaycastResult { gameObject = tokens[1].gameObject },
            };
            tokens[0].OnBeginDrag(drag);
            reorder.OnDrop(drag);
            tokens[0].OnEndDrag(drag);
            // Confirm sends the order with the two players swapped, and token 0 now shows
            // Lannister.
            confirm.Event_ConfirmSelection();

            // Single holds because nothing was sent before the confirm.
            var answer = Assert.IsType<ReorderTargets>(match.Match.Written.Single());
            Assert.Equal((4, players[1], players[0]), (answer.Counter, answer.Order[0], answer.Order[1]));
            Assert.Equal(IronCanis.data.FamilyHouses.Lannister, tokens[0].House);
        }

        [Fact]
        public void GlobalResponderAnswersASingleMusterPickWithTheFirstValidTargets()
        {
            // Two seats, neither given a StartingHouse.
            var match = startMatch(new IronPlayerMatchInitData("Stark", new AccountID(1)), new IronPlayerMatchInitData("Tyrell", new AccountID(2)));
            new GameObject("CutScenes").AddComponent<cutscenes.CutSceneManager>();
            new GameObject("Areas").AddComponent<iron.match.entities.AreaEntities>();
            // The responder answers on its own, so no widget is clicked.
            new GameObject("Responder").AddComponent<IronGlobalSelectionResponder>();
            var players = match.MatchData.AnimationEntities.AllPlayers().Select(player => player.EntityID).ToArray();

            // A forced MusterSingle with counter 2: the first player is the source, with the
            // second player as its only valid target.
            match.Match.Send(new SelectionWithTargetsRequired
            {
                GameID = match.Match.GameID, Counter = 2, TargetType = "MusterSingle", Forced = true,
                TargetMap = { [players[0]] = new Networking.selection.targetinformation.TargetInformation[]
                {
                    new Networking.selection.targetinformation.EntityListTargetInformation { ValidTargets = new[] { players[1] }, Forced = true, MinimumToSelect = 1, NumberToSelect = 1 },
                } },
            });
            // Waits for any reply, then checks that it is the only one and that it gives the first
            // player, counter 2 and the second player as the pick.
            Engine.RunUntil(() => match.Match.Written.Count > 0, 30);

            var answer = Assert.IsType<SelectionWithTargets>(match.Match.Written.Single());
            Assert.Equal((players[0], 2), (answer.Selection, answer.Counter));
            var picks = Assert.IsType<Networking.selection.targetresponse.EntityListTargetResponse>(answer.Responses.Single());
            Assert.Equal(new[] { players[1] }, picks.Selections);
        }
    }
}
