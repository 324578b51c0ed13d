using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Canis.attributes;
using Canis.messages;
using Canis.messages.effect;
using Canis.messages.sequence;
using Canis.utils.ids;
using Canis.utils.localization;
using iron.camera;
using iron.client.prompt;
using iron.match;
using iron.match.animation;
using iron.match.entities;
using iron.match.input;
using iron.match.renderers.area;
using iron.match.renderers.combat;
using iron.match.ui;
using iron.match.waypoints;
using IronCanis.data;
using IronCanis.data.attributes;
using IronCanis.match;
using IronCanis.networking.messages.effect;
using solnerex.core.animation;
using solnerex.core.prefabs.implementations.byflavor;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;
using static Iron.Tests.PromptTests;

namespace Iron.Tests
{
    public class MatchAnimationTests : EngineTest
    {
        // The match as SelectionTests starts it, the local player (account 1) Stark.
        internal static IronMatch startMatch() =>
            SelectionTests.startMatch(new IronPlayerMatchInitData("Me", new AccountID(1)) { StartingHouse = FamilyHouses.Stark }).Match;

        /// <summary>
        /// Collects the values into a MutableAttributes returned through its read-only type; called
        /// with no values it gives an empty map, as the wildling test uses.
        /// </summary>
        internal static ReadOnlyAttributes attributes(params IAttribute[] values)
        {
            var map = new MutableAttributes();
            foreach (IAttribute value in values)
            {
                map.Set(value);
            }
            return map;
        }

        // As the rules engine announces a new entity: added under its parent, then introduced.
        internal static EntityID add(IronMatch engine, int id, EntityID parent, string name, params IAttribute[] values) =>
            add(engine, id, parent, null, name, values);

        /// <summary>
        /// EntityAdded goes before EntityIntroduced for the same id, and the id is returned so
        /// later calls can nest entities under it or target it; owner may be null, as the shorter
        /// overload passes.
        /// </summary>
        internal static EntityID add(IronMatch engine, int id, EntityID parent, AccountID owner, string name, params IAttribute[] values)
        {
            engine.Send(new EntityAdded { EntityID = new EntityID(id), OwningPlayerID = owner, ParentEntityID = parent });
            engine.Send(new EntityIntroduced { EntityID = new EntityID(id), EntityName = name, AttributeMap = attributes(values) });
            return new EntityID(id);
        }

        // The playmat scene's camera rig over the board.
        internal static CameraControlProvider cameraRig()
        {
            // A disabled PlaymatPhysicsInput stands for the playmat scene's input object.
            new GameObject("Playmat").AddComponent<PlaymatPhysicsInput>().enabled = false;
            var bounds = new GameObject("Bounds").AddComponent<BoxCollider>();
            bounds.center = new Vector3(0f, 12.5f, 0f);
            // With center y 12.5 and size 40×15×40 the bounds span x and z from -20 to 20 and y
            // from 5 to 20; the camera at (0, 12.5, -10) starts inside them, pitched 50° down.
            bounds.size = new Vector3(40f, 15f, 40f);
            var camera = new GameObject("Camera") { tag = "MainCamera" }.AddComponent<Camera>();
            camera.transform.position = new Vector3(0f, 12.5f, -10f);
            camera.transform.rotation = Quaternion.Euler(50f, 0f, 0f);
            return LandingTests.Add<CameraControlProvider>("Rig", null, rig =>
            {
                Set(rig, "targetCamera", camera);
                Set(rig, "cameraBoundsCollider", bounds);
                // Three zoom levels for the rig.
                Set(rig, "zoomLevels", new[] { 0.2f, 0.5f, 0.8f });
            });
        }

        // The playmat scene's map: one object per area with its node and one unit anchor.
        internal static AreaEntities board(params (IronNodeIndex node, Vector3 anchor)[] areas)
        {
            var map = new GameObject("Areas");
            // Every area is wired before the map activates, so AreaEntities and each area's
            // components start with their fields already set.
            map.SetActive(false);
            foreach (var (node, anchor) in areas)
            {
                var area = new GameObject(node.ToString());
                area.transform.SetParent(map.transform);
                area.AddComponent<SubscriptionProvider>();
                var units = LandingTests.Add<AreaUnitRenderer>("Units", area.transform, r =>
                {
                    // One anchor and one rotation give each area a single unit slot, filled from
                    // the Tests/Footman prefab.
                    Set(r, "unitAnchors", new[] { anchor });
                    Set(r, "unitRotations", new[] { Quaternion.identity });
                    Set(r, "footmanPrefab", Resources.Load<GameObject>("Tests/Footman"));
                });
                var entity = area.AddComponent<AreaEntity>();
                Set(entity, "nodeLocation", node);
                Set(entity, "areaUnitRenderer", units);
                // Empty icon arrays, since these areas show no supply or power icons.
                Set(entity, "supplyIcons", new GameObject[0]);
                Set(entity, "powerIcons", new GameObject[0]);
            }
            var areaEntities = map.AddComponent<AreaEntities>();
            map.SetActive(true);
            return areaEntities;
        }

        // A footman added to the board stands on its area, marches to the next, the next
        // gains power, then the footman is killed back to its pool: the animation tree follows each message
        // and the figure walks, dies and is taken off the board.
        [Fact]
        public void BoardChangesFromTheRulesEngineAnimateTheFigureAndTheTree()
        {
            IronMatch engine = startMatch();
            EntityID map = add(engine, 100, engine.Playmat.EntityID, "Map");
            // Index 4 and 5 match the nodes given to board below, which ties these entities to the
            // scene areas.
            EntityID winterfell = add(engine, 101, map, "Winterfell", IronAttributes.Index.Factory((IronNodeIndex?)(IronNodeIndex)4));
            EntityID castleBlack = add(engine, 102, map, "CastleBlack", IronAttributes.Index.Factory((IronNodeIndex?)(IronNodeIndex)5));
            EntityID pool = add(engine, 103, engine.Playmat.EntityID, "FootmanPool");
            var tree = solnerex.core.Finder.FindOrThrow<IronBaseMatch>().MatchData.AnimationEntities;
            // The result is ignored; this only lets the tree catch up with the sent entities
            // before the scene is built.
            Engine.RunUntil(() => tree.All.ContainsKey(pool), 20);
            cameraRig();
            // Node 4 has its unit anchor at the origin and node 5 at (1, 0, 1); these are the
            // positions the figure is checked against.
            var areas = board(((IronNodeIndex)4, new Vector3(0f, 0f, 0f)), ((IronNodeIndex)5, new Vector3(1f, 0f, 1f)));

            EntityID footman = add(engine, 104, winterfell, "Footman", IronAttributes.IronType.Factory((IronTypes?)IronTypes.Footman),
                IronAttributes.House.Factory((FamilyHouses?)FamilyHouses.Stark));
            // Succeeds once the tree holds the footman and the area renderer has spawned a figure
            // for it.
            Assert.True(Engine.RunUntil(() => tree.All.TryGetValue(footman, out var unit) && areas.GetUnitTransform(unit) != null, 20));
            Transform figure = areas.GetUnitTransform(tree[footman]);
            Assert.Equal(Vector3.zero, figure.position);

            // The garrison stands in castleBlack first, so Children[0] being the footman shows the
            // move kept PositionInParent 0.
            add(engine, 105, castleBlack, "Garrison", IronAttributes.IronType.Factory((IronTypes?)IronTypes.Garrison));
            engine.Send(new EntityMoved { EntityID = footman, DestinationID = castleBlack, PositionInParent = 0 });
            engine.Send(new AttributeModified { EntityID = castleBlack, Attribute = IronAttributes.Power.Factory((int?)2) });
            // The power change is sent after the move, and the limit of 600 leaves room for the
            // march to play before it is applied.
            Assert.True(Engine.RunUntil(() => tree[castleBlack].GetAttribute(IronAttributes.Power).Value == 2, 600));
            Assert.Same(tree[footman], tree[castleBlack].Children[0]);
            Assert.Equal(new Vector3(1f, 0f, 1f), figure.position);
            // The same figure walked; it was not replaced by a new one.
            Assert.Same(figure, areas.GetUnitTransform(tree[footman]));

            engine.Send(new SequenceStarted { SequenceID = new SequenceID(9), Name = "KillUnit" });
            engine.Send(new EntityMoved { EntityID = footman, DestinationID = pool });
            engine.Send(new SequenceEnded { SequenceID = new SequenceID(9) });
            Animator animator = figure.GetComponent<Animator>();
            // The move into the pool inside a KillUnit sequence plays the death instead of a
            // march.
            Assert.True(Engine.RunUntil(() => animator.GetBool("Dead"), 20));
            Engine.Step();
            // The footman is on the board until its death clip ends.
            Assert.Same(tree[castleBlack], tree[footman].Parent);
            // Signalling "Unblock" stands for the death clip ending, which lets the tree apply the
            // move to the pool.
            figure.GetComponent<AnimationSignal>().Signal("Unblock");
            Assert.True(Engine.RunUntil(() => tree[footman].Parent == tree[pool], 20));
            Engine.Step();
            // Unity's overloaded equality makes a destroyed object compare equal to null, so
            // Assert.True on == is used here rather than Assert.Null.
            Assert.True(figure == null);
            Assert.Null(areas.GetUnitTransform(tree[footman]));

            // A kill sequence without a move still runs the server's commands.
            engine.Send(new SequenceStarted { SequenceID = new SequenceID(10), Name = "KillUnit" });
            engine.Send(new AttributeModified { EntityID = castleBlack, Attribute = IronAttributes.Power.Factory((int?)3) });
            engine.Send(new SequenceEnded { SequenceID = new SequenceID(10) });
            // The power change inside this sequence still reaches the tree, although no footman
            // moves.
            Assert.True(Engine.RunUntil(() => tree[castleBlack].GetAttribute(IronAttributes.Power).Value == 3, 20));
        }

        // In the activation step of the operations phase (as the rules engine set it), the
        // player clicks an own unit standing where a Rally order is: the match shows the wait prompt.
        [Fact]
        public void ClickingOwnUnitUnderARallyOrderInActivationShowsTheWaitPrompt()
        {
            IronMatch engine = startMatch();
            GenericPrompter prompter = Prompter();
            EntityID playmat = engine.Playmat.EntityID;
            // Phase and sub-phase are set on the playmat the same way the rules engine sends them.
            engine.Send(new AttributeModified { EntityID = playmat, Attribute = IronAttributes.Phase.Factory((int?)(int)TurnCycle.ActionPhase_Operations_Main) });
            engine.Send(new AttributeModified { EntityID = playmat, Attribute = IronAttributes.ActionSubPhase.Factory((int?)(int)OperationsTurnSubPhase.Activation) });
            EntityID region = add(engine, 101, playmat, "Winterfell");
            add(engine, 102, region, "Area", IronAttributes.IronType.Factory((IronTypes?)IronTypes.Area),
                IronAttributes.OrderType.Factory(new List<OrderTypes> { OrderTypes.Rally }));
            // Owned by account 1, the local player's, which makes it the player's own unit.
            add(engine, 103, region, new AccountID(1), "Unit", IronAttributes.IronType.Factory((IronTypes?)IronTypes.Unit));
            var tree = solnerex.core.Finder.FindOrThrow<IronBaseMatch>().MatchData.AnimationEntities;
            Assert.True(Engine.RunUntil(() => tree.All.ContainsKey(new EntityID(103)), 20));
            var input = new GameObject("Playmat").AddComponent<PlaymatPhysicsInput>();
            var figure = new GameObject("Unit");
            // The figure's SubscriptionProvider points at the unit's tree entity, which is how the
            // click below resolves to that unit.
            figure.AddComponent<SubscriptionProvider>().Data = tree[new EntityID(103)];
            Engine.Step();

            // Only rawPointerPress is filled: it names the clicked figure.
            input.OnPointerClick(new PointerEventData(null) { rawPointerPress = figure });
            // The null-conditional handles frames where no prompt is shown yet.
            Assert.True(Engine.RunUntil(() => Shown<TMP_Text>(prompter)?.text == "Please wait until this action is over.", 20));
        }

        // The playmat scene's combat panel: its sides, cards, supports, casualties and breakdowns, the
        // strength labels, the panel's animator (hidden until a combat) and its animation events.
        internal static CombatPresentation combatPanel()
        {
            var panel = new GameObject("Combat");
            panel.SetActive(false);
            var presentation = panel.AddComponent<CombatPresentation>();
            // Each private instance field gets a child object named after it. SubscriptionProvider
            // fields also get a breakdown renderer with a row prefab, and TMP_Text fields get a
            // TextMeshProUGUI. The animator and events fields are filled after the loop, and
            // fields of any other type are left unset.
            foreach (var field in typeof(CombatPresentation).GetFields(BindingFlags.Instance | BindingFlags.NonPublic))
            {
                var part = new GameObject(field.Name);
                part.transform.SetParent(panel.transform);
                if (field.FieldType == typeof(SubscriptionProvider))
                {
                    field.SetValue(presentation, part.AddComponent<SubscriptionProvider>());
                    Set(part.AddComponent<CombatStrengthBreakdownRenderer>(), "breakdownRoot", part.transform);
                    Set(part.GetComponent<CombatStrengthBreakdownRenderer>(), "rowPrefab", new GameObject("Row").AddComponent<SubscriptionProvider>());
                }
                else if (field.FieldType == typeof(TMP_Text))
                {
                    field.SetValue(presentation, part.AddComponent<TextMeshProUGUI>());
                }
            }
            var animator = new GameObject("Panel").AddComponent<Animator>();
            // The animator sits on its own inactive object; tests read activeSelf on it to see
            // whether the panel is shown.
            animator.gameObject.SetActive(false);
            Set(presentation, "combatAnimator", animator);
            Set(presentation, "combatPresentationEvents", panel.AddComponent<CombatPresentationEvents>());
            new GameObject("Areas").AddComponent<AreaEntities>();
            // Activated last, so the presentation starts with every field in place.
            panel.SetActive(true);
            return presentation;
        }

        // The HUD's remaining-actions line, which asks for the click that continues; its text.
        internal static TMP_Text remainingActions()
        {
            // The confirm button is kept inactive. The returned text is the TextMeshProUGUI on the
            // RemainingActions object, which tests poll for a non-empty prompt.
            return LandingTests.Add<RemainingActions>("RemainingActions", null, r =>
            {
                Set(r, "remainingActionText", r.gameObject.AddComponent<TextMeshProUGUI>());
                Set(r, "remainingActionsButton", new GameObject("Actions").AddComponent<Button>());
                var confirm = LandingTests.Add<ConfirmSelectionButton>("Confirm", null, c => Set(c, "anim", c.gameObject.AddComponent<Animator>()));
                confirm.gameObject.SetActive(false);
                Set(r, "confirmSelection", confirm);
            }).GetComponent<TMP_Text>();
        }

        /// <summary>
        /// Reads a private instance field by name; a wrong name makes GetField return null and the
        /// call throw.
        /// </summary>
        internal static T field<T>(object target, string name) =>
            (T)target.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(target);

        // A combat the rules engine plays out step by step through the dispatcher: the panel
        // opens on the zone, support arrives, the house cards are revealed, the attacker wins and the
        // player's click dismisses the panel.
        // Also when the defender's house card slot is still empty as the cards are shown.
        [Theory]
        [InlineData(true)]
        [InlineData(false)]
        public void CombatEffectsFromTheRulesEngineDriveTheCombatPanel(bool defenderCard)
        {
            // Two players: account 1 attacks as Stark, account 2 defends as Lannister.
            IronMatch engine = SelectionTests.startMatch(new IronPlayerMatchInitData("Me", new AccountID(1)) { StartingHouse = FamilyHouses.Stark },
                new IronPlayerMatchInitData(1, new AccountID(2)) { StartingHouse = FamilyHouses.Lannister }).Match;
            EntityID playmat = engine.Playmat.EntityID;
            var strength = (Func<int, IAttribute>)(value => IronAttributes.Strength.Factory((int?)value));
            var name = (Func<string, IAttribute>)(text => TCAttributes.Name.Factory(new LocalizableText(text)));
            var footman = IronAttributes.IronType.Factory((IronTypes?)IronTypes.Footman);
            EntityID zone = add(engine, 101, playmat, "Winterfell", name("Winterfell"), IronAttributes.Index.Factory((IronNodeIndex?)(IronNodeIndex)4));
            // One strength-1 footman per side gives the initial 1 against 1.
            add(engine, 102, zone, new AccountID(1), "Footman", footman, strength(1));
            add(engine, 103, zone, new AccountID(2), "Footman", footman, strength(1));
            add(engine, 104, playmat, "CastleBlack");
            // Karhold belongs to account 1 and is the location its support comes from.
            add(engine, 105, playmat, new AccountID(1), "Karhold", name("Karhold"));
            add(engine, 106, playmat, "AttackerCard", name("Eddard Stark"), strength(3));
            add(engine, 107, playmat, "DefenderCard", name("Cersei Lannister"), strength(1));
            cameraRig();
            CombatPresentation panel = combatPanel();
            var events = panel.GetComponent<CombatPresentationEvents>();
            var animator = field<Animator>(panel, "combatAnimator");
            TMP_Text attacker = field<TMP_Text>(panel, "attackerStrength"), defender = field<TMP_Text>(panel, "defenderStrength");
            TMP_Text remaining = remainingActions();
            // Starting strengths are 1 each, with 2 support from Karhold on the attacking side;
            // the defending card is left null in the second case.
            var combat = new CombatInfo
            {
                Attacker = new AccountID(1), Defender = new AccountID(2), combatZone = zone, AttackingFromLocation = new EntityID(104),
                AttackingCard = new EntityID(106), DefendingCard = defenderCard ? new EntityID(107) : null, InitialAttackingStrength = 1, InitialDefendingStrength = 1,
                AttackingSupport = { new SupportInfo { player = new AccountID(1), location = new EntityID(105), supportAmt = 2 } },
            };
            engine.Send(new AttributeModified { EntityID = playmat, Attribute = IronAttributes.CombatInfo.Factory(combat) });
            // Each combat effect reaches the match wrapped in an EffectPlayed message.
            void effect(object message) => engine.Send(new EffectPlayed { EffectMessage = message });

            effect(new CombatInitiatedEffect());
            effect(new CombatStartedEffect());
            effect(new CombatPostSupportEffect { EligibleSupporters = new List<AccountID> { new AccountID(1) } });
            // The limit of 600 leaves room for the panel's opening before the support step.
            Assert.True(Engine.RunUntil(() => animator.GetBool("SupportL"), 600));
            Assert.True(animator.gameObject.activeSelf && panel.combatActive);
            Assert.Equal(("1", "1", "Winterfell"), (attacker.text, defender.text, field<TMP_Text>(panel, "regionText").text));
            // The support token lands on the medallion.
            events.Event_IncrementAttackerSupport();
            // The attacker's medallion goes from 1 to 3 once the support event adds the 2 from
            // Karhold.
            Assert.True(Engine.RunUntil(() => attacker.text == "3", 20));

            effect(new CombatPostCardsEffect());
            Assert.True(Engine.RunUntil(() => animator.GetBool("HouseCardRevealBuffL"), 20));
            events.Event_UpdateHouseCardStrength();
            // Adding the attacking card's 3 gives 3 + 3 = 6.
            Assert.True(Engine.RunUntil(() => attacker.text == "6", 20));
            // The defender gets 1 + 1 = 2 with its card, and stays at 1 when no card is set.
            Assert.Equal(defenderCard ? "2" : "1", defender.text);

            effect(new CombatResolutionEffect { winner = new AccountID(1), attackerScore = 6, defenderScore = 2 });
            effect(new CombatDismissEffect());
            // The attacker, account 1, wins, so the left-side victory plays. The remaining-actions
            // text then asks for the click that dismisses the panel.
            Assert.True(Engine.RunUntil(() => animator.GetBool("LeftVictory") && remaining.text != "", 20));
            Assert.False(animator.GetBool("RightVictory"));
            // Holding Space stands for the player's click; it is released once the combat ends.
            Input.SetKey(KeyCode.Space, true);
            Assert.True(Engine.RunUntil(() => !panel.combatActive, 20));
            Input.SetKey(KeyCode.Space, false);
            Assert.False(animator.gameObject.activeSelf);
        }

        // RemoveSupport and StealSupport weigh the support totals (strengths, not supporters) before and after
        // their combat info change: a removal shows what the side lost, a steal what the attacker lost.
        [Fact]
        public void SupportSequencesShowTheStrengthTheCombatInfoChangeTookFromASide()
        {
            IronMatch engine = startMatch();
            cameraRig();
            CombatPresentation panel = combatPanel();
            var animator = field<Animator>(panel, "combatAnimator");
            TMP_Text adjustment = field<TMP_Text>(panel, "combatTotalAdjustment");
            EntityID playmat = engine.Playmat.EntityID;
            // Sends a CombatInfo whose only content is attacking supports with the given
            // strengths.
            void combat(params int[] attacking) => engine.Send(new AttributeModified { EntityID = playmat, Attribute = IronAttributes.CombatInfo.Factory(
                new CombatInfo { AttackingSupport = attacking.Select(amount => new SupportInfo { supportAmt = amount }).ToList() }) });
            void sequence(int id, string name, params int[] attacking)
            {
                engine.Send(new SequenceStarted { SequenceID = new SequenceID(id), Name = name });
                combat(attacking);
                engine.Send(new SequenceEnded { SequenceID = new SequenceID(id) });
            }
            // Supports of 2 and 1 make an attacking total of 3 before each sequence.
            combat(2, 1);

            sequence(1, "RemoveSupport", 1);
            Assert.True(Engine.RunUntil(() => animator.GetBool("AbilityDebuffSupportL"), 20));
            // Going from supports 2 and 1 to 1 alone takes 3 - 1 = 2, shown on the left side only.
            Assert.Equal("2", adjustment.text);
            Assert.False(animator.GetBool("AbilityDebuffSupportR"));

            combat(2, 1);
            // The steal leaves no support, so the attacker loses all 3.
            sequence(2, "StealSupport");
            Assert.True(Engine.RunUntil(() => animator.GetBool("AbilityDebuffSupportStealL"), 20));
            Assert.Equal("3", adjustment.text);
        }

        // The playmat scene's effects: the lookup that spawns them from the FX prefabs, and a named anchor for each
        // effect given, whose animator is played with it.
        internal static Animator[] effects(params string[] anchors)
        {
            // The lookup loads effect prefabs from the FX resource folder by flavor.
            LandingTests.Add<EffectLookup>("Effects", null, lookup =>
            {
                Set(lookup.gameObject.AddComponent<PrefabByFlavorLoader>(), "resourceFolder", "FX");
                Set(lookup, "loader", lookup.GetComponent<PrefabByFlavorLoader>());
            });
            // Each named anchor gets its own Animator with trigger name "Play"; the animators come
            // back in the order of the names.
            return anchors.Select(name => LandingTests.Add<IronFXAnchor>(name, null, anchor =>
            {
                Set(anchor, "name", name);
                Set(anchor, "anchor", anchor.transform);
                Set(anchor, "anim", anchor.gameObject.AddComponent<Animator>());
                Set(anchor, "animTrigger", "Play");
            }).GetComponent<Animator>()).ToArray();
        }

        // An area's power transition plays the lasting house-control effect before the power change only while
        // the area is in net power; a lost power's change effect goes once it has played.
        [Fact]
        public void PowerTransitionShowsTheHouseControlEffectOnlyForAnAreaInNetPower()
        {
            IronMatch engine = startMatch();
            EntityID gained = add(engine, 101, engine.Playmat.EntityID, "Winterfell", IronAttributes.IsInNetPower.Factory((bool?)true));
            EntityID lost = add(engine, 102, engine.Playmat.EntityID, "Karhold", IronAttributes.IsInNetPower.Factory((bool?)false));
            // No anchors are needed: the power effects are spawned under the areas.
            effects();
            var areas = new GameObject("Areas").AddComponent<AreaEntities>();
            // The area that lost power goes through its sequence first, then the one that gained
            // it.
            foreach (var (id, area) in new[] { (1, lost), (2, gained) })
            {
                engine.Send(new SequenceStarted { SequenceID = new SequenceID(id), Name = "ShowAreaPowerTransition", Attributes = attributes(IronAttributes.EntityIDAttribute.Factory(area)) });
                engine.Send(new SequenceEnded { SequenceID = new SequenceID(id) });
            }
            // The condition is never true, so all effects run for the full limit before the check.
            Engine.RunUntil(() => false, 20);

            // One house-control effect shows, for the area in net power, and one power change
            // stays; the lost area's power change is gone once played.
            Assert.Equal(new[] { "HouseControl(Clone) +1", "PowerChange(Clone) +1" },
                areas.GetComponentsInChildren<PowerChangeRenderer>().Select(fx => fx.name + " " + fx.GetComponent<TMP_Text>().text));
        }

        // A match resumed while its combat was choosing house cards replays what the client missed before it
        // takes messages: the panel opens on the zone with the initial strengths and the combat starts.
        [Fact]
        public void AMatchResumedDuringACombatReplaysItsPanelBeforeTakingMessages()
        {
            CombatPresentation panel = null;
            int trees = 0;
            var combat = new CombatInfo
            {
                combatPhase = CombatPhases.ChooseHouseCards, Attacker = new AccountID(1), combatZone = new EntityID(101),
                InitialAttackingStrength = 4, InitialDefendingStrength = 2,
            };
            // The callback puts the zone and a combat in its house-card phase on each board it
            // gets. On the third call it also builds the rig and the panel, so they exist before
            // the match replays the combat.
            SelectionTests.startMatch(board =>
            {
                board.Add(new EntityID(101), null, board.Playmat.EntityID);
                board.Introduce(new EntityID(101), "Winterfell", attributes(TCAttributes.Name.Factory(new LocalizableText("Winterfell"))));
                board.ModifyAttribute(board.Playmat.EntityID, IronAttributes.CombatInfo.Factory(combat));
                if (++trees == 3)
                {
                    cameraRig();
                    panel = combatPanel();
                    Engine.Step();
                }
            }, new IronPlayerMatchInitData("Me", new AccountID(1)) { StartingHouse = FamilyHouses.Stark });

            // Polls up to 600 until the replay has opened the panel.
            Assert.True(Engine.RunUntil(() => panel.combatActive, 600));
            var animator = field<Animator>(panel, "combatAnimator");
            Assert.True(animator.gameObject.activeSelf && animator.GetBool("BattleStart"));
            // The panel shows the stored initial strengths 4 and 2, not values from new messages.
            Assert.Equal(("4", "2", "Winterfell"), (field<TMP_Text>(panel, "attackerStrength").text, field<TMP_Text>(panel, "defenderStrength").text,
                field<TMP_Text>(panel, "regionText").text));
        }

        // The playmat scene's Westeros cards over the playmat: three slots, each with its animator, and the cards' animator.
        internal static WesterosCards westerosCards()
        {
            var holder = new GameObject("Westeros");
            // The holder is bound to the playmat entity of the tree, which carries the Westeros
            // card attributes.
            holder.AddComponent<SubscriptionProvider>().Data = solnerex.core.Finder.FindOrThrow<IronBaseMatch>().MatchData.AnimationEntities.Playmat;
            var slots = new[] { new GameObject("1"), new GameObject("2"), new GameObject("3") };
            return LandingTests.Add<WesterosCards>("Cards", holder.transform, w =>
            {
                Set(w, "cardProviders", slots.Select(g => g.AddComponent<SubscriptionProvider>()).ToArray());
                Set(w, "cardAnimators", slots.Select(g => g.AddComponent<Animator>()).ToArray());
                Set(w, "allCardsAnimator", w.gameObject.AddComponent<Animator>());
            });
        }

        // A track buff, a drawn card, a wildling increase, a discard and a vassal assignment from the rules
        // engine each play their effect at its anchor, one after the other, and the match animates what comes after them.
        [Fact]
        public void TrackDrawWildlingDiscardAndVassalEffectsPlayAndTheMatchAnimatesOn()
        {
            IronMatch engine = startMatch();
            EntityID playmat = engine.Playmat.EntityID;
            // The local player's entity is the first playmat child with an owner.
            EntityID me = engine.Playmat.Children.First(p => p.OwningPlayerID != null).EntityID;
            EntityID card = add(engine, 101, playmat, "WesterosCard");
            engine.Send(new AttributeModified { EntityID = playmat, Attribute = IronAttributes.WesterosCardPhaseOne.Factory(card) });
            var tree = solnerex.core.Finder.FindOrThrow<IronBaseMatch>().MatchData.AnimationEntities;
            // Waits until the tree shows the card as phase one, so the slots can bind to it.
            Engine.RunUntil(() => tree.Playmat.GetAttribute(IronAttributes.WesterosCardPhaseOne).Value != null, 20);
            new GameObject("Archetypes").AddComponent<iron.data.IronArchetypeProvider>();
            WesterosCards cards = westerosCards();
            Animator[] anchors = effects("ironThroneBuffFX", "drawCardsFX", "WildlingIncreaseFX", "cardPresentFX", "westerosFX");
            // The Catelyn Stark card archetype is the source the track, draw and discard sequences
            // name.
            IAttribute source = IronAttributes.ArchID.Factory(IronCanis.archetypes.cardArchs.CatelynStark.archID);
            void sequence(int id, string name, ReadOnlyAttributes values, params IGameMessage[] children)
            {
                engine.Send(new SequenceStarted { SequenceID = new SequenceID(id), Name = name, Attributes = values });
                foreach (IGameMessage child in children)
                {
                    engine.Send(child);
                }
                engine.Send(new SequenceEnded { SequenceID = new SequenceID(id) });
            }

            // The five sequences, one per anchor, are sent before the turn change; none of them
            // waits for a player click.
            sequence(1, "TrackPositionUp", attributes(source), new AttributeModified { EntityID = me, Attribute = IronAttributes.IronThroneSpot.Factory((int?)1) });
            sequence(2, "DrawCardsPerEffect", attributes(source, IronAttributes.House.Factory((FamilyHouses?)FamilyHouses.Stark)));
            sequence(3, "WildlingIncrement", attributes(IronAttributes.TriggerIDs.Factory(new List<EntityID> { card })));
            sequence(4, "DiscardCardsPerEffect", attributes(source));
            sequence(5, "VassalAssignmentAlert", attributes(IronAttributes.InteractionPlayer1.Factory(new AccountID(1)), IronAttributes.InteractionPlayer2.Factory(new AccountID(1))));
            engine.Send(new AttributeModified { EntityID = playmat, Attribute = TCAttributes.OnTurn.Factory((int?)4) });

            // The turn change is sent last, so seeing it in the tree shows every effect before it
            // has played through.
            Assert.True(Engine.RunUntil(() => tree.Playmat.GetAttribute(TCAttributes.OnTurn).Value == 4, 100));
            Assert.All(anchors, anchor => Assert.True(anchor.GetBool("Play"), anchor.name));
            Assert.Equal(1, tree[me].GetAttribute(IronAttributes.IronThroneSpot).Value);
            // The wildling sequence names the phase-one card as its trigger, so the first slot's
            // animator shows the wildling icon.
            Assert.True(field<Animator[]>(cards, "cardAnimators")[0].GetBool("WildlingIcon"));
        }

        // A wildling increase that no Westeros card triggered plays nothing, but its changes still apply.
        [Fact]
        public void AWildlingIncreaseWithNoTriggerStillAppliesItsChanges()
        {
            IronMatch engine = startMatch();
            EntityID playmat = engine.Playmat.EntityID;
            westerosCards();
            // An empty attribute map means no trigger and no card to mark.
            engine.Send(new SequenceStarted { SequenceID = new SequenceID(1), Name = "WildlingIncrement", Attributes = attributes() });
            engine.Send(new AttributeModified { EntityID = playmat, Attribute = IronAttributes.WildlingIndex.Factory((int?)4) });
            engine.Send(new AttributeModified { EntityID = playmat, Attribute = TCAttributes.OnTurn.Factory((int?)3) });
            engine.Send(new SequenceEnded { SequenceID = new SequenceID(1) });

            var tree = solnerex.core.Finder.FindOrThrow<IronBaseMatch>().MatchData.AnimationEntities;
            Assert.True(Engine.RunUntil(() => tree.Playmat.GetAttribute(TCAttributes.OnTurn).Value == 3, 50));
            // The wildling index changed inside the sequence is applied even though nothing
            // played.
            Assert.Equal(4, tree.Playmat.GetAttribute(IronAttributes.WildlingIndex).Value);
        }

        // An effect with no prefab for its flavor is skipped and the match animates on.
        [Fact]
        public void AnEffectWithNoPrefabIsSkipped()
        {
            IronMatch engine = startMatch();
            effects("Missing");
            // The blocking effect names a flavor with no prefab; the turn change after it must
            // still arrive.
            engine.Send(new EffectPlayed { EffectMessage = new IronCanis.networking.messages.effect.IronPlayFXEffect { FX = "Missing", Anchor = "Missing", ShouldBlock = true } });
            engine.Send(new AttributeModified { EntityID = engine.Playmat.EntityID, Attribute = TCAttributes.OnTurn.Factory((int?)4) });

            var tree = solnerex.core.Finder.FindOrThrow<IronBaseMatch>().MatchData.AnimationEntities;
            Assert.True(Engine.RunUntil(() => tree.Playmat.GetAttribute(TCAttributes.OnTurn).Value == 4, 50));
        }

        // A Westeros card drawn: the round's three cards show, the one the sequence made active is presented,
        // and the messages after it wait for the player's click.
        [Fact]
        public void AWesterosCardPresentedHoldsTheNextMessagesUntilTheClick()
        {
            IronMatch engine = startMatch();
            EntityID playmat = engine.Playmat.EntityID;
            var phases = new[] { IronAttributes.WesterosCardPhaseOne, IronAttributes.WesterosCardPhaseTwo, IronAttributes.WesterosCardPhaseThree };
            for (int i = 0; i < 3; i++)
            {
                // Cards 101, 102 and 103 become the phase one, two and three cards in order.
                engine.Send(new AttributeModified { EntityID = playmat, Attribute = phases[i].Factory(add(engine, 101 + i, playmat, "WesterosCard")) });
            }
            var tree = solnerex.core.Finder.FindOrThrow<IronBaseMatch>().MatchData.AnimationEntities;
            Engine.RunUntil(() => tree.Playmat.GetAttribute(IronAttributes.WesterosCardPhaseThree).Value != null, 20);
            cameraRig();
            combatPanel();
            TMP_Text remaining = remainingActions();
            WesterosCards cards = westerosCards();
            var slots = field<SubscriptionProvider[]>(cards, "cardProviders");
            var animator = field<Animator>(cards, "allCardsAnimator");
            // One step lets the new scene objects start before the sequence arrives.
            Engine.Step();

            engine.Send(new SequenceStarted { SequenceID = new SequenceID(1), Name = "WesterosCardPresent" });
            engine.Send(new AttributeModified { EntityID = playmat, Attribute = IronAttributes.ActiveWesterosCard.Factory((int?)2) });
            engine.Send(new SequenceEnded { SequenceID = new SequenceID(1) });
            engine.Send(new AttributeModified { EntityID = playmat, Attribute = IronAttributes.Phase.Factory((int?)3) });
            Assert.True(Engine.RunUntil(() => animator.GetBool("DrawCards"), 20));
            // ActiveWesterosCard 2 gives Present 2, and the second slot (index 1) holds card 102.
            Assert.Equal(2, animator.GetInteger("Present"));
            Assert.Same(tree[new EntityID(102)], slots[1].Data.GetOne<solnerex.core.match.EntityComponent>());
            // Stands for the cards' intro animation ending, after which the line asks for the
            // click.
            cards.Event_AnimatingInComplete();
            Assert.True(Engine.RunUntil(() => remaining.text != "", 20));
            Engine.RunUntil(() => false, 10);
            // After 10 more steps the phase sent after the sequence has still not reached the
            // tree.
            Assert.Null(tree.Playmat.GetAttribute(IronAttributes.Phase).Value);

            Input.SetKey(KeyCode.Space, true);
            // The Space press stands for the click that releases the held phase 3.
            Assert.True(Engine.RunUntil(() => tree.Playmat.GetAttribute(IronAttributes.Phase).Value == 3, 20));
            Input.SetKey(KeyCode.Space, false);
        }

        [Fact]
        public void ShipMarchingRegistryFindsAStoredRouteInEitherDirection()
        {
            var registry = Resources.Load<ShipMarchingPathRegistry>("Tests/ShipMarchingPathRegistry");

            // The route from 3 to 7 is stored once: the reverse lookup returns the same object,
            // and a pair with no stored route gives null.
            ShipMarchingPathData forward = registry.GetPathData((IronNodeIndex)3, (IronNodeIndex)7);
            Assert.Same(forward, registry.GetPathData((IronNodeIndex)7, (IronNodeIndex)3));
            Assert.Equal(new[] { (IronNodeIndex)3, (IronNodeIndex)7 }, forward.Flatten().Select(w => w.Area));
            Assert.Equal(new[] { 0, 2 }, forward.Flatten()[0].Waypoints);
            Assert.Null(registry.GetPathData((IronNodeIndex)3, (IronNodeIndex)8));
            // The game's own registry ships with no stored routes: ships then take the nearest waypoints.
            Assert.Null(Resources.Load<ShipMarchingPathRegistry>("Match/ShipMarchingPathRegistry").GetPathData((IronNodeIndex)3, (IronNodeIndex)7));
        }
    }
}
