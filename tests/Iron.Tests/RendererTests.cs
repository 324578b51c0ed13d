/*
 * Tests match renderers, the MonoBehaviours that draw entities, by feeding them entity changes and
 * reading back their scene objects, animator parameters and texts. Simple cases use a Tree built
 * by hand, where entities are added, introduced, modified and removed directly. Fuller cases start
 * an offline campaign with startMatch or an online game with startOnline, send messages to the
 * rules match and hand renderers the entities of AnimationEntities. In both, draw creates each
 * renderer inactive with a SubscriptionProvider holding its entity. Set fills private fields
 * before the object wakes, and Engine.Step or RunUntil let the changes reach subscribers.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using iron.match.online;
using iron.match.renderers.timers;
using AsmodeeNet.Foundation;
using AsmodeeNet.Network.ScalableServer;
using com.daysofwonder.async;
using Canis.attributes;
using iron.match.renderers.combat;
using iron.match.input;
using iron.match.entities;
using iron.match.animation;
using iron.camera;
using IronCanis.networking.messages.effect;
using IronCanis.match;
using Canis.messages.effect;
using Canis.messages;
using Canis.entities;
using Canis.utils.ids;
using Canis.utils.localization;
using iron.bundles;
using iron.match;
using iron.match.components;
using iron.match.renderers.area;
using iron.match.renderers.cards;
using iron.match.renderers.endgame;
using iron.match.renderers.player;
using iron.moz;
using iron.match.renderers.phase;
using iron.match.renderers.strategicview;
using iron.match.renderers.tracks;
using IronCanis.data;
using IronCanis.data.attributes;
using solnerex.core;
using solnerex.core.match;
using solnerex.core.match.selection.filtering;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static Iron.Tests.PromptTests;

namespace Iron.Tests
{
    public class RendererTests : EngineTest
    {
        // An entity tree changed as the match's messages change it (added, introduced, modified, removed).
        internal class Tree : Entities
        {
            /// <summary>
            /// Every entity gets its own fresh MutableAttributes, so tests can set and modify
            /// attributes on it.
            /// </summary>
            protected override EntityComponent createEntity(EntityID id, AccountID owningPlayerID, EntityComponent parent) =>
                new EntityComponent(id, owningPlayerID, new MutableAttributes());
        }

        /// <summary>
        /// xUnit creates a new instance for each test, so each test starts from a tree holding only
        /// the root.
        /// </summary>
        private readonly Tree tree = new Tree();

        public RendererTests()
        {
            // Root entity 1, with no owner or parent. Everything that add creates hangs beneath
            // it.
            tree.Add(new EntityID(1), null, null);
        }

        private static MutableAttribute<T> attr<T>(AttributeDefinition<T> definition, T value) =>
            new MutableAttribute<T>(definition) { Value = value };

        // Adds an entity under the parent and introduces it with its type and house.
        private EntityComponent add(long id, long parent, IronTypes type, FamilyHouses? house = null)
        {
            // Adding comes before introducing, as with the match's messages. Introduction carries
            // the name and attributes.
            tree.Add(new EntityID(id), null, new EntityID(parent));
            var attributes = new MutableAttributes();
            attributes.Set(attr<IronTypes?>(IronAttributes.IronType, type));
            // House-less types such as areas get no House attribute at all.
            if (house != null)
            {
                attributes.Set(attr(IronAttributes.House, house));
            }
            tree.Introduce(new EntityID(id), type.ToString(), attributes);
            return tree[new EntityID(id)];
        }

        /// <summary>
        /// For plain containers such as a power pool, named but without attributes.
        /// </summary>
        private EntityComponent add(long id, long parent, string name)
        {
            tree.Add(new EntityID(id), null, new EntityID(parent));
            tree.Introduce(new EntityID(id), name, new MutableAttributes());
            return tree[new EntityID(id)];
        }

        // A scene object drawing the entity: its provider and the component, whose fields are set before it wakes.
        private static T draw<T>(EntityComponent entity, Action<T> fields = null, Transform parent = null) where T : MonoBehaviour
        {
            var go = new GameObject(typeof(T).Name);
            // Inactive while being built, so Awake and OnEnable run only after the provider's Data
            // and the fields are in place.
            go.SetActive(false);
            // With a null parent the object stays at the scene root.
            go.transform.SetParent(parent, false);
            go.AddComponent<SubscriptionProvider>().Data = entity;
            T component = go.AddComponent<T>();
            fields?.Invoke(component);
            go.SetActive(true);
            return component;
        }

        [Fact]
        public void AreaSpawnsAFigurePerUnitInItsHouseMaterialAndRemovesItWhenTheUnitLeaves()
        {
            var starkMaterial = new Material { name = "Stark" };
            var footman = new GameObject("Footman");
            footman.AddComponent<SubscriptionProvider>();
            footman.AddComponent<MeshRenderer>();
            // The footman prefab maps Stark to starkMaterial, so a Stark figure is drawn in it.
            Set(footman.AddComponent<HouseMaterialRenderer>(), "houseMaterials",
                new[] { new HouseMaterialPair { House = FamilyHouses.Stark, HouseMaterial = starkMaterial } });
            EntityComponent area = add(2, 1, IronTypes.Area);
            var icon = new GameObject("PowerIcon");
            // The area's renderer sits at z 4, so (0,0,5) is 1 away and nearest and (0,0,0) is 4
            // away. The figures end up at these positions as given.
            var anchors = new[] { new Vector3(0, 0, 0), new Vector3(0, 0, 5) };
            AreaUnitRenderer units = draw<AreaUnitRenderer>(area, r =>
            {
                Set(r, "unitAnchors", anchors);
                Set(r, "unitRotations", new[] { Quaternion.identity, Quaternion.identity });
                Set(r, "footmanPrefab", footman);
                // The knight prefab has a provider only, no material renderer.
                Set(r, "knightPrefab", new GameObject("Knight", typeof(SubscriptionProvider)));
            });
            units.transform.position = new Vector3(0, 0, 4);
            draw<PowerControlIconRenderer>(area, r => Set(r, "icon", icon));
            Engine.Step();
            // The area has no units yet, so no figures exist.
            Assert.Equal(0, units.transform.childCount);

            EntityComponent unit = add(3, 2, IronTypes.Footman, FamilyHouses.Stark);
            add(4, 2, IronTypes.Knight, FamilyHouses.Stark);
            // Two steps let the two new units reach the renderers.
            Engine.Step();
            Engine.Step();

            // Each unit stands on a free anchor, the first on the one nearest the area.
            Assert.Equal(new[] { "Footman", "Knight" }, units.transform.Cast<Transform>().Select(t => t.name));
            Transform figure = units.transform.GetChild(0);
            Assert.Equal("Footman", figure.name);
            Assert.Same(starkMaterial, figure.GetComponent<MeshRenderer>().sharedMaterial);
            // The footman came first and took the nearest anchor (0,0,5), leaving (0,0,0) to the
            // knight.
            Assert.Equal(new Vector3(0, 0, 5), figure.position);
            Assert.Same(figure, units.GetUnitTransform(unit));
            // The power icon stays hidden while the area has no House.
            Assert.False(icon.activeSelf);

            // Removing the footman frees its anchor. The power token is no unit and gets no
            // figure, and setting the area's House should show the icon.
            tree.Remove(unit.EntityID);
            add(5, 2, IronTypes.PowerToken);
            tree.ModifyAttribute(area.EntityID, attr<FamilyHouses?>(IronAttributes.House, FamilyHouses.Stark));
            Engine.Step();
            Engine.Step();

            Assert.Equal("Knight", units.transform.Cast<Transform>().Single().name);
            // With the footman gone, the first unit anchor left is the knight's (0,0,0).
            Assert.Equal(new Vector3(0, 0, 0), units.GetFirstUnitAnchor());
            Assert.True(icon.activeSelf);
        }

        [Fact]
        public void NeutralForceTokenStandsWhileTheAreaHoldsOneAndDiesWithItsAnimation()
        {
            EntityComponent area = add(2, 1, IronTypes.Area);
            // Gives the area an AreaData, as the board's areas have.
            area.Add(new AreaData(area));
            // The token prefab carries an Animator and DeathAnimationEvents so the renderer can
            // play and finish its death.
            var token = new GameObject("NeutralForce", typeof(SubscriptionProvider), typeof(Animator), typeof(DeathAnimationEvents));
            NeutralForceTokenRenderer renderer = draw<NeutralForceTokenRenderer>(area, r =>
            {
                Set(r, "childRenderer", token);
                // Only children of type NeutralForce make the token appear.
                Set(r, "ironTypes", new[] { IronTypes.NeutralForce });
            });
            Engine.Step();
            // No neutral force yet, so nothing is spawned.
            Assert.Equal(0, renderer.transform.childCount);

            EntityComponent force = add(3, 2, IronTypes.NeutralForce);
            Engine.Step();
            // The spawned copy sits under the renderer, and its provider holds the force entity.
            GameObject shown = renderer.InstantiatedPrefab;
            Assert.Same(renderer.transform, shown.transform.parent);
            Assert.Same(force, shown.GetComponent<SubscriptionProvider>().Data.TryGetOne<EntityComponent>());

            tree.Remove(force.EntityID);
            Engine.Step();
            // The token plays its death and goes when the clip ends.
            Assert.True(shown.GetComponent<Animator>().GetBool("Death"));
            Assert.Equal(1, renderer.transform.childCount);
            // The clip's end event removes the copy at once, and the renderer lets go of it.
            shown.GetComponent<DeathAnimationEvents>().Event_InvokeAnimationComplete();
            Assert.Equal(0, renderer.transform.childCount);
            Assert.Null(renderer.InstantiatedPrefab);
        }

        [Fact]
        public void AreaShowsItsPrintedPowerAndSupplyIconsInARow()
        {
            EntityComponent area = add(2, 1, IronTypes.Land);
            // Power 2 and Supply 1 are set before the AreaData is added and the renderers are
            // drawn.
            tree.ModifyAttribute(area.EntityID, attr<int?>(IronAttributes.Power, 2));
            tree.ModifyAttribute(area.EntityID, attr<int?>(IronAttributes.Supply, 1));
            area.Add(new AreaData(area));
            GameObject icon(string name)
            {
                var go = new GameObject(name);
                // Each icon is 0.2 wide, and the renderer lays the icons out in a row by these
                // bounds.
                go.AddComponent<MeshRenderer>().bounds = new Bounds(Vector3.zero, new Vector3(0.2f, 0.2f, 0.2f));
                return go;
            }
            var power = draw<AreaPowerRenderer>(area, r => Set(r, "tokenPrefab", icon("Crown")));
            var supply = draw<AreaSupplyRenderer>(area, r => Set(r, "tokenPrefab", icon("Barrel")));
            Engine.Step();

            // Two crowns for power 2, at x 0 and 0.3. Rounding to three places absorbs float
            // error.
            Assert.Equal(new[] { 0f, 0.3f }, power.transform.Cast<Transform>().Select(t => (float)Math.Round(t.position.x, 3)));
            // Supply 1 gives a single barrel.
            Assert.Equal(1, supply.transform.childCount);
        }

        [Fact]
        public void PlayerPanelShowsItsHouseColourAndCountsCastlesAndPowerAsTheirAnimationsEnd()
        {
            // A Lannister player with score 2, and a power pool holding one token.
            EntityComponent player = add(2, 1, IronTypes.Player, FamilyHouses.Lannister);
            tree.ModifyAttribute(player.EntityID, attr<int?>(IronAttributes.Score, 2));
            add(3, 2, "PowerPool");
            add(4, 3, IronTypes.PowerToken);
            var panel = new GameObject("Panel");
            // The banner, a child of the panel, uses the panel's provider to find the player's
            // house.
            panel.AddComponent<SubscriptionProvider>().Data = player;
            var colour = new GameObject("Banner", typeof(UnityEngine.UI.Image));
            colour.transform.SetParent(panel.transform, false);
            colour.AddComponent<HouseColorRenderer>();
            (TMP_Text text, Animator animator, ResourceVFXEvents events) counter<T>() where T : PlayerResourceVFXRenderer
            {
                // Each counter object has the text, animator and event components that its
                // renderer fields point at. It stays inactive until they are set.
                var go = new GameObject(typeof(T).Name, typeof(TextMeshProUGUI), typeof(Animator), typeof(ResourceVFXEvents));
                go.SetActive(false);
                go.transform.SetParent(panel.transform, false);
                var r = go.AddComponent<T>();
                Set(r, "text", go.GetComponent<TMP_Text>());
                Set(r, "animator", go.GetComponent<Animator>());
                Set(r, "events", go.GetComponent<ResourceVFXEvents>());
                go.SetActive(true);
                return (go.GetComponent<TMP_Text>(), go.GetComponent<Animator>(), go.GetComponent<ResourceVFXEvents>());
            }
            var castles = counter<PlayerResourceCastles>();
            var power = counter<PlayerResourcePower>();
            Engine.Step();

            Assert.Equal(new Color(0.34117648f, 0.1254902f, 0.1254902f, 1f), colour.GetComponent<UnityEngine.UI.Image>().color);
            // The counters start from nothing and count up; the number changes when the animation says so.
            Assert.True(castles.animator.GetBool("CountUp"));
            Assert.Equal("0", castles.text.text);
            // The animation events apply the new numbers: score 2 gives "2" castles, one pool
            // token gives "1" power.
            castles.events.Event_AnimationTriggered();
            power.events.Event_AnimationTriggered();
            Assert.Equal("2", castles.text.text);
            Assert.Equal("1", power.text.text);

            // The score drops from 2 to 1 and the pool grows to three tokens (4, 5 and 6), so the
            // castles count down and the power counts up.
            tree.ModifyAttribute(player.EntityID, attr<int?>(IronAttributes.Score, 1));
            add(5, 3, IronTypes.PowerToken);
            add(6, 3, IronTypes.PowerToken);
            Engine.Step();
            castles.events.Event_AnimationTriggered();
            power.events.Event_AnimationTriggered();

            Assert.True(castles.animator.GetBool("CountDn"));
            Assert.Equal("1", castles.text.text);
            Assert.Equal("3", power.text.text);
        }
    
        // House cards the rules engine deals in a match from the program's boot, each shown with its art from its house's
        // bundle, which the program ships as a blank placeholder.
        [Fact]
        public void HandOfHouseCardsShowsEachCardsArtFromItsHousesBundleFannedOut()
        {
            IronBaseMatch match = startMatch();
            // Gives the card renderers a bundle provider to load art from.
            new GameObject("Bundles").AddComponent<AssetBundleProvider>();
            var errors = new List<string>();
            // Collects error logs, so a failed art lookup fails the test at Assert.Empty.
            Application.logMessageReceived += (message, trace, type) => { if (type == LogType.Error) errors.Add(message); };
            // Deals cards 200, 201 and 202 onto the playmat as commander house cards, each with
            // its house and an image key.
            EntityID[] dealt = new[] { (FamilyHouses.Stark, "eddard"), (FamilyHouses.Stark, "robb"), (FamilyHouses.Lannister, "tywin") }
                .Select((c, i) => place(match.Match, 200 + i, match.Match.Playmat.EntityID, null, "HouseCard", unit(IronTypes.Commander),
                    IronAttributes.House.Factory((FamilyHouses?)c.Item1), IronAttributes.Image.Factory(c.Item2))).ToArray();
            Entities animation = match.MatchData.AnimationEntities;
            // Waits up to 20 steps until all three reach the animation entities that the renderers
            // read.
            Assert.True(Engine.RunUntil(() => dealt.All(animation.All.ContainsKey), 20));
            var hand = new GameObject("Hand");
            // The hand stays inactive until the fan's container and every card are in place, so
            // the fan lays out all three at once.
            hand.SetActive(false);
            var fan = hand.AddComponent<FanViewRenderer>();
            Set(fan, "container", hand.transform);
            // The RawImage is added in the fields callback, before the card wakes and fills in its
            // texture.
            var cards = dealt.Select(card => draw<HouseCardTexture2D>(animation[card], r => r.gameObject.AddComponent<RawImage>(), hand.transform).GetComponent<RawImage>()).ToArray();
            hand.SetActive(true);
            Engine.Step();

            // Each texture carries the name of its card's image key.
            Assert.Equal(new[] { "eddard", "robb", "tywin" }, cards.Select(c => c.texture?.name));
            Assert.Empty(errors);
            // The middle card stands upright at the centre, the others turn away on either side.
            Assert.Equal(Vector3.zero, cards[1].transform.localPosition);
            Assert.True(cards[0].transform.localPosition.x < 0 && cards[2].transform.localPosition.x > 0);
            Assert.Equal(Quaternion.identity, cards[1].transform.localRotation);
        }
    
        [Fact]
        public void StrategicViewColoursAreasByTheHouseOfTheirUnitsAndCountsShipsInPorts()
        {
            var baratheon = new Color(1, 1, 0, 1);
            // Used for areas flagged as locked, whatever house holds them.
            var locked = new Color(0, 0, 0, 1);
            EntityComponent area = add(2, 1, IronTypes.Land);
            // The port is a child of the land area.
            EntityComponent port = add(3, 2, IronTypes.Port);
            var highlight = draw<AreaHouseHighlight>(area, r =>
            {
                Set(r, "houseColors", new[] { new HouseColorPair { House = FamilyHouses.Baratheon, HouseColor = baratheon } });
                Set(r, "lockedColor", locked);
                Set(r, "areaImage", r.gameObject.AddComponent<Image>());
            });
            var ships = draw<PortShipCountRenderer>(port, r => Set(r, "shipCount", r.gameObject.AddComponent<TextMeshProUGUI>()));
            Image image = highlight.GetComponent<Image>();
            TMP_Text count = ships.GetComponent<TMP_Text>();
            Engine.Step();
            // With no units the area is grey and the port counts no ships.
            Assert.Equal(Color.gray, image.color);
            Assert.Equal("0", count.text);

            // A Baratheon footman in the area, and two Baratheon ships in the port.
            add(4, 2, IronTypes.Footman, FamilyHouses.Baratheon);
            add(5, 3, IronTypes.Ship, FamilyHouses.Baratheon);
            add(6, 3, IronTypes.Ship, FamilyHouses.Baratheon);
            Engine.Step();
            Assert.Equal(baratheon, image.color);
            Assert.Equal("2", count.text);

            // A locked area takes the locked colour over its house colour.
            tree.ModifyAttribute(area.EntityID, attr<bool?>(IronAttributes.LockedArea, true));
            Engine.Step();
            Assert.Equal(locked, image.color);
        }
    
        [Fact]
        public void VictoryPlaysItsEffectOverTheWinnersFortificationsOnly()
        {
            MatchAnimationTests.effects();
            EntityComponent area = add(2, 1, IronTypes.Land);
            area.Add(new AreaData(area));
            // One renderer per type, each spawning its token only for children of that type.
            AreaChildTypeRenderer token(IronTypes type) => draw<AreaChildTypeRenderer>(area, r =>
            {
                Set(r, "childRenderer", new GameObject(type.ToString(), typeof(SubscriptionProvider)));
                Set(r, "ironTypes", new[] { type });
            });
            AreaChildTypeRenderer castle = token(IronTypes.Fortification);
            AreaChildTypeRenderer garrison = token(IronTypes.Garrison);
            add(3, 2, IronTypes.Fortification);
            add(4, 2, IronTypes.Garrison);
            Engine.Step();

            // The victory command plays each renderer of the winner's areas in turn.
            IEnumerator play = ((IVictoryRenderer)garrison).Play();
            // The garrison's Play ends at once, with nothing to play.
            Assert.False(play.MoveNext());
            play = ((IVictoryRenderer)castle).Play();
            // Runs the castle's Play to its end without engine steps.
            while (play.MoveNext())
            {
            }

            // The effect sits under the castle's spawned token and plays there, while the
            // garrison's token gets none.
            var vfx = castle.InstantiatedPrefab.GetComponentInChildren<VictoryVFXRenderer>();
            Assert.True(vfx.GetComponent<ParticleSystem>().isPlaying);
            Assert.Null(garrison.InstantiatedPrefab.GetComponentInChildren<VictoryVFXRenderer>());
        }

        // A live offline match for Stark (the local player, account 7) and Lannister (account 8).
        private static IronBaseMatch startMatch()
        {
            // Starts the offline campaign and adds the selection filter that the scene would hold.
            MatchTests.startCampaign();
            new GameObject("Filter").AddComponent<IronSelectionFilter>();
            return Finder.FindOrThrow<IronBaseMatch>();
        }

        [Fact]
        public void IronThroneTrackSortsPlayersIntoSlotsByTheirSpotAndCollapsesToTheLocalPlayer()
        {
            IronBaseMatch match = startMatch();
            EntityComponent stark = match.GetLocalPlayerEntity();
            EntityComponent lannister = match.MatchData.AnimationEntities.GetPlayerByAccount(new AccountID(8));
            void modify(EntityComponent player, IAttribute attribute) =>
                match.Match.Send(new AttributeModified { EntityID = player.EntityID, Attribute = attribute });
            // Stark takes spot 2 and Lannister spot 1 on the Iron Throne track, and Stark's hidden
            // elements turn off the King's Court track.
            modify(stark, IronAttributes.IronThroneSpot.Factory(2));
            modify(lannister, IronAttributes.IronThroneSpot.Factory(1));
            modify(stark, IronAttributes.HiddenElements.Factory(new List<VisualElements> { VisualElements.PowerTrackKingsCourt }));
            Engine.RunUntil(() => false, 4);
            // Marks the local player, Stark, for the track.
            var local = new GameObject("LocalPlayer").AddComponent<SubscriptionProvider>();
            local.Data = stark;
            var slots = Enumerable.Range(0, 3).Select(i => new GameObject("Slot" + i, typeof(Animator)).AddComponent<SubscriptionProvider>()).ToArray();
            var tracks = new GameObject("Tracks", typeof(Animator));
            // Inactive until its animator, slots and local player are set.
            tracks.SetActive(false);
            var track = tracks.AddComponent<SingleTrackRenderer>();
            Set(track, "trackAnimator", tracks.GetComponent<Animator>());
            Set(track, "providers", slots);
            Set(track, "localPlayerProvider", local);
            var all = tracks.AddComponent<PowerTracksRenderer>();
            Set(all, "trackRenderers", new[] { track });
            Set(all, "anim", tracks.GetComponent<Animator>());
            tracks.SetActive(true);
            Engine.Step();
            Engine.Step();

            Animator animator = tracks.GetComponent<Animator>();
            // Slots follow the spot order: Lannister at spot 1, then Stark.
            Assert.Equal(new[] { lannister, stark }, slots.Take(2).Select(p => p.Data.GetOne<EntityComponent>()));
            // False while the local player is not at spot 1. After the swap below it turns true.
            Assert.False(animator.GetBool("IronThrone_TopTrack"));
            // Two players, so two slots are in use.
            Assert.Equal(2, animator.GetInteger("Players"));
            // Only the King's Court track is listed in the hidden elements, so the Iron Throne
            // track stays on.
            Assert.True(animator.GetBool("KingsCourtTrackOff"));
            Assert.False(animator.GetBool("IronThroneTrackOff"));

            modify(stark, IronAttributes.IronThroneSpot.Factory(1));
            modify(lannister, IronAttributes.IronThroneSpot.Factory(2));
            Engine.RunUntil(() => false, 4);
            Assert.Equal(new[] { stark, lannister }, slots.Take(2).Select(p => p.Data.GetOne<EntityComponent>()));
            Assert.True(animator.GetBool("IronThrone_TopTrack"));

            // Collapsed, the track shows the local player's slot alone, highlighted.
            all.Event_SetCollapsed();
            // After the swap Stark holds slot 0, which is the one left active.
            Assert.Equal(new[] { true, false, false }, slots.Select(p => p.gameObject.activeSelf));
            Assert.True(slots[0].GetComponent<Animator>().GetBool("LocalPlayerHighlighted"));
        }

        // Adds an entity to the match as the rules engine does: added under its parent, then introduced.
        private static EntityID place(IronMatch rules, long id, EntityID parent, AccountID owner, string name, params IAttribute[] attributes) =>
            MatchAnimationTests.add(rules, (int)id, parent, owner, name, attributes.Prepend(TCAttributes.Name.Factory(new LocalizableText(name))).ToArray());

        private static IAttribute unit(IronTypes type) => IronAttributes.IronType.Factory(type);

        [Fact]
        public void CombatPanelBreaksEachSidesStrengthDownFromThePlaymatsCombatInfoOnceCombatStarts()
        {
            IronMatch rules = startMatch().Match;
            AccountID stark = new AccountID(7), lannister = new AccountID(8);
            EntityID zone = place(rules, 100, rules.Playmat.EntityID, null, "Winterfell", unit(IronTypes.Land));
            // Two Stark footmen of strength 1 and one Lannister knight of strength 2 in the combat
            // zone.
            place(rules, 101, zone, stark, "Footman", unit(IronTypes.Footman), IronAttributes.Strength.Factory(1));
            place(rules, 102, zone, stark, "Footman", unit(IronTypes.Footman), IronAttributes.Strength.Factory(1));
            place(rules, 103, zone, lannister, "Knight", unit(IronTypes.Knight), IronAttributes.Strength.Factory(2));
            EntityID from = place(rules, 104, rules.Playmat.EntityID, null, "TheNeck", unit(IronTypes.Land));
            // Stark's march order of strength 1 in the area the attack comes from.
            place(rules, 105, from, stark, "March", unit(IronTypes.Order), IronAttributes.Strength.Factory(1),
                IronAttributes.OrderType.Factory(new List<OrderTypes> { OrderTypes.Movement }));
            EntityID riverrun = place(rules, 106, rules.Playmat.EntityID, null, "Riverrun", unit(IronTypes.Land));
            var combat = new CombatInfo { Attacker = stark, Defender = lannister, combatZone = zone, AttackingFromLocation = from };
            // The combat info sits on the playmat's CombatInfo attribute. It is sent again below
            // once support is added.
            rules.Send(new AttributeModified { EntityID = rules.Playmat.EntityID, Attribute = IronAttributes.CombatInfo.Factory(combat) });

            // The playmat scene's camera rig and board, and the combat panel with a breakdown for each side.
            new GameObject("Playmat").AddComponent<PlaymatPhysicsInput>().enabled = false;
            // Inactive until its camera and zoom levels are set.
            var rig = new GameObject("Rig");
            rig.SetActive(false);
            Set(rig.AddComponent<CameraControlProvider>(), "targetCamera", new GameObject("Camera").AddComponent<Camera>());
            Set(rig.GetComponent<CameraControlProvider>(), "zoomLevels", new[] { 0.5f, 0.5f });
            rig.SetActive(true);
            new GameObject("Board").AddComponent<AreaEntities>();
            // Row template with an icon and the Description and Strength texts that rows() reads
            // by name later.
            var row = new GameObject("Row", typeof(SubscriptionProvider), typeof(Image));
            row.SetActive(false);
            TMP_Text text(string name)
            {
                var t = new GameObject(name).AddComponent<TextMeshProUGUI>();
                t.transform.SetParent(row.transform, false);
                return t;
            }
            var rowRenderer = row.AddComponent<CombatStrengthBreakdownRow>();
            Set(rowRenderer, "icon", row.GetComponent<Image>());
            Set(rowRenderer, "description", text("Description"));
            Set(rowRenderer, "strength", text("Strength"));
            // One side of the panel, building its rows from the template under its own transform.
            SubscriptionProvider breakdown(string name)
            {
                var side = new GameObject(name, typeof(SubscriptionProvider));
                Set(side.AddComponent<CombatStrengthBreakdownRenderer>(), "rowPrefab", row.GetComponent<SubscriptionProvider>());
                Set(side.GetComponent<CombatStrengthBreakdownRenderer>(), "breakdownRoot", side.transform);
                return side.GetComponent<SubscriptionProvider>();
            }
            // Inactive until its animator, events and both breakdown sides are set.
            var panel = new GameObject("Combat", typeof(Animator), typeof(CombatPresentationEvents));
            panel.SetActive(false);
            var presentation = panel.AddComponent<CombatPresentation>();
            Set(presentation, "combatAnimator", panel.GetComponent<Animator>());
            Set(presentation, "combatPresentationEvents", panel.GetComponent<CombatPresentationEvents>());
            SubscriptionProvider attacker = breakdown("Attacker"), defender = breakdown("Defender");
            Set(presentation, "breakdownAttacker", attacker);
            Set(presentation, "breakdownDefender", defender);
            panel.SetActive(true);
            Engine.Step();

            // The combat started effect makes the panel active within 30 steps.
            rules.Send(new EffectPlayed { EffectMessage = new CombatStartedEffect() });
            Assert.True(Engine.RunUntil(() => presentation.combatActive, 30));
            // Lannister's support arrives with the next change of the combat info.
            combat.DefendingSupport.Add(new SupportInfo { player = lannister, location = riverrun, supportAmt = 1 });
            rules.Send(new AttributeModified { EntityID = rules.Playmat.EntityID, Attribute = IronAttributes.CombatInfo.Factory(combat) });
            Engine.RunUntil(() => false, 4);

            // Each row is read as "description=strength".
            string[] rows(SubscriptionProvider side) => side.transform.Cast<Transform>()
                .Select(r => r.Find("Description").GetComponent<TMP_Text>().text + "=" + r.Find("Strength").GetComponent<TMP_Text>().text).ToArray();
            // Two footmen at 1 each give "Footmen: 2=2", and the march order adds 1. The one
            // knight gives 2, and the support from Riverrun adds 1.
            Assert.Equal(new[] { "Footmen: 2=2", "March order=1" }, rows(attacker));
            Assert.Equal(new[] { "Knights: 1=2", "Support from Riverrun=1" }, rows(defender));
        }

        [Fact]
        public void PhaseStingerAndSubPhaseIconsFollowThePlaymatsPhase()
        {
            IronBaseMatch match = startMatch();
            EntityComponent playmat = match.MatchData.AnimationEntities.Playmat;
            var starkSprite = new Sprite();
            var stinger = new GameObject("Phase", typeof(Animator), typeof(TextMeshProUGUI));
            var label = new GameObject("Label").AddComponent<TextMeshProUGUI>();
            // Three icon slots that the sub-phase renderer fills with sprites and tooltips.
            Image[] icons = Enumerable.Range(0, 3).Select(i => new GameObject("Icon" + i).AddComponent<Image>()).ToArray();
            ActionSubPhaseRenderer subPhases = draw<ActionSubPhaseRenderer>(playmat, r =>
            {
                Set(r, "animator", r.gameObject.AddComponent<Animator>());
                Set(r, "spritePairs", new[] { new HouseSpritePair { House = FamilyHouses.Stark, HouseSprite = starkSprite } });
                Set(r, "subPhaseIcons", icons.ToList());
                Set(r, "planningSubPhaseSprites", new List<Sprite> { new Sprite(), new Sprite() });
                Set(r, "tooltips", icons.Select(i => i.gameObject.AddComponent<TextMoz>()).ToList());
            });
            PhaseRenderer phase = draw<PhaseRenderer>(playmat, r =>
            {
                // The phase value indexes these keys, so phase 1 shows "phase.planning".
                Set(r, "phaseLocKeys", new[] { "phase.westeros", "phase.planning", "phase.action" });
                Set(r, "tmpText", label);
                Set(r, "stingerText", stinger.GetComponent<TMP_Text>());
                Set(r, "phaseAnimator", stinger.GetComponent<Animator>());
                Set(r, "subPhaseRenderer", subPhases);
            });
            Engine.Step();

            void modify(IAttribute attribute) => match.Match.Send(new AttributeModified { EntityID = playmat.EntityID, Attribute = attribute });
            // Sends phase 1 and action sub-phase 0 to the playmat, then lets four steps pass.
            modify(IronAttributes.Phase.Factory(1));
            modify(IronAttributes.ActionSubPhase.Factory(0));
            Engine.RunUntil(() => false, 4);

            Animator animator = stinger.GetComponent<Animator>();
            // The stinger text changes now, while the label waits for the animation event below.
            Assert.Equal("phase.planning", stinger.GetComponent<TMP_Text>().text);
            Assert.True(animator.GetBool("PlanningPhase"));
            Assert.False(animator.GetBool("WesterosPhase"));
            Assert.Equal(2, subPhases.GetComponent<Animator>().GetInteger("SubPhaseIcons"));
            Assert.Equal(1, subPhases.GetComponent<Animator>().GetInteger("SubPhaseGlow"));
            // The stinger's animation puts its text on the label and the planning icons in the lineup, the local house first.
            phase.Event_UpdatePhaseText();
            // With the local player Stark, the first icon takes Stark's sprite and the third icon
            // gets the raven tooltip.
            phase.Event_SetSubPhaseIcons(1);
            Assert.Equal("phase.planning", label.text);
            Assert.Same(starkSprite, icons[0].sprite);
            Assert.Equal("tooltip.phases.planning.raven", icons[2].GetComponent<TextMoz>().Tooltip);
        }

        [Fact]
        public void WildlingTrackShowsTheStrengthAtThePlaymatsWildlingIndexOutOfTwelve()
        {
            IronBaseMatch match = startMatch();
            EntityID playmat = match.Match.Playmat.EntityID;
            var strength = draw<iron.attributes.WildlingStrengthRenderer>(match.MatchData.AnimationEntities.Playmat, r =>
            {
                Set(r, "anim", r.gameObject.AddComponent<Animator>());
                Set(r, "tmpText", r.gameObject.AddComponent<TextMeshProUGUI>());
                // With showMax the text shows the strength over the track's maximum.
                Set(r, "showMax", true);
            });
            void modify(IAttribute attribute) => match.Match.Send(new AttributeModified { EntityID = playmat, Attribute = attribute });
            // Seven steps of strength, from 0 to 12 in twos. Index 2 picks 4, which gives "4/12",
            // and the animator's heat is set to 4.
            modify(IronAttributes.WildlingData.Factory(new List<int> { 0, 2, 4, 6, 8, 10, 12 }));
            modify(IronAttributes.WildlingIndex.Factory(2));
            Engine.RunUntil(() => false, 4);
            Assert.Equal("4/12", strength.GetComponent<TMP_Text>().text);
            Assert.Equal(4, strength.GetComponent<Animator>().GetInteger("WildlingHeat"));

            // An index past the track's end shows its last step.
            modify(IronAttributes.WildlingIndex.Factory(9));
            Engine.RunUntil(() => false, 4);
            // Index 9 lies past the seven entries, so the last entry, 12, is shown.
            Assert.Equal("12/12", strength.GetComponent<TMP_Text>().text);
        }

        // An online game of a host (seat 1, account 41), me (seat 2, account 40) and an AI seat; the host's panel.
        private static (IronOnlineMatch match, GameServer server, EntityComponent host) startOnline(bool live = false)
        {
            // Reuses the online setup through a new OnlineMatchTests instance. In the match the
            // host's entity belongs to account 1, his seat number.
            IronOnlineMatch match = new OnlineMatchTests().startOnline(live);
            return (match, CoreApplication.Instance.ScalableServerManager.Server, match.MatchData.AnimationEntities.GetPlayerByAccount(new AccountID(1)));
        }

        [Fact]
        public void OnlineOpponentsPanelShowsTheBotPlayingForHimAndIgnoresHimOnTheServer()
        {
            var (match, server, host) = startOnline();
            // The server's game id, which its calls below take.
            long game = match.GameID._ID;
            var bot = new GameObject("Bot");
            draw<ReplacedByBotRenderer>(host, r => Set(r, "botIcon", bot));
            GameObject ignore = new GameObject("Ignore"), unignore = new GameObject("Unignore");
            IgnorePlayerButtonRenderer buttons = draw<IgnorePlayerButtonRenderer>(host, r =>
            {
                Set(r, "ignoreButton", ignore);
                Set(r, "unignoreButton", unignore);
            });
            Engine.RunUntil(() => false, 5);
            // No bot plays for the host yet.
            Assert.False(bot.activeSelf);
            // The buttons are drawn as soon as the server's replies have arrived.
            Assert.Equal((true, false), (ignore.activeSelf, unignore.activeSelf));

            // A bot takes the host's seat until he looks at the game again.
            server.ReplaceByRobot(game, 1, PlayerTimeoutRequest.Types.PlayerStatus.ByAI);
            Engine.RunUntil(() => false, 5);
            Assert.True(bot.activeSelf);
            // The host, account 41, looks at the game again, and the bot icon goes.
            server.Watch(server.Player(41), game);
            Engine.RunUntil(() => false, 5);
            Assert.False(bot.activeSelf);

            // The buttons follow the ignore list the server holds once the host's panel redraws.
            match.Match.Send(new AttributeModified { EntityID = host.EntityID, Attribute = IronAttributes.Score.Factory(1) });
            Engine.RunUntil(() => false, 5);
            Assert.True(ignore.activeSelf);
            Assert.False(unignore.activeSelf);
            buttons.Event_IgnorePlayer();
            Engine.RunUntil(() => false, 5);
            // The server records that this player, account 40, ignores the host, account 41.
            Assert.Contains(41, server.Ignored[40]);
            Assert.True(unignore.activeSelf);
        }

        [Fact]
        public void OnlineOpponentsClockShowsHisTimeLeftAndGoesWhenItRunsOut()
        {
            var (match, server, host) = startOnline();
            GameServer.Game game = server.Find(match.GameID._ID);
            // 90500 ms left on the host's armed clock.
            game.Clocks.Add(new StatusReport.Types.PlayerClock { PlayerId = 1, Clock = new Clock { Remaining = 90500, Armed = true } });
            PlayerClock clock = draw<PlayerClock>(host, r => Set(r, "clock", r.gameObject.AddComponent<TextMeshProUGUI>()));
            Engine.RunUntil(() => false, 5);
            // 90.5 seconds are shown rounded up, as "2 min".
            Assert.Equal("2 min", clock.GetComponent<TMP_Text>().text);

            // The clock asks again when the minute shown changes, 30.5 seconds later.
            game.Clocks[0].Clock.Remaining = 0;
            // 1800 steps are 30 seconds at 60 steps a second, just short of 90.5 minus 30.5 = 60
            // seconds left, so the clock still shows.
            Engine.RunUntil(() => false, 60 * 30);
            Assert.True(clock.gameObject.activeSelf);
            // Within 60 more steps it asks again, finds no time left and hides.
            Assert.True(Engine.RunUntil(() => !clock.gameObject.activeSelf, 60));
        }

        [Fact]
        public void IdleOpponentsTimerCountsDownTheIdleTimeTheServerReportsAndStopsWhenAnActionIsCommitted()
        {
            var (match, server, host) = startOnline(live: true);
            PlayerIdleTimerRenderer timer = draw<PlayerIdleTimerRenderer>(host, r =>
            {
                Set(r, "animator", r.gameObject.AddComponent<Animator>());
                Set(r, "remainingTime", r.gameObject.AddComponent<TextMeshProUGUI>());
            });
            Animator animator = timer.GetComponent<Animator>();

            // The server tells of the host's 90 seconds idle time half gone; after a 4 second delay, 40 seconds show.
            Assert.True(Engine.RunUntil(() => animator.GetBool("On"), 60 * 60));
            Assert.Equal("40", timer.GetComponent<TMP_Text>().text);
            // 210 steps are 3.5 seconds, taking the display from 40 to 37.
            Engine.RunUntil(() => false, 60 * 3 + 30);
            Assert.Equal("37", timer.GetComponent<TMP_Text>().text);

            // Seat 1 committing an action turns the timer off within 5 steps.
            server.CommitAction(match.GameID._ID, 1);
            Assert.True(Engine.RunUntil(() => !animator.GetBool("On"), 5));
        }

        [Fact]
        public void OrderTokenStandsOverTheAreasUnitsAndShowsOnlyToThoseAllowedToSeeIt()
        {
            IronMatch rules = startMatch().Match;
            AccountID stark = new AccountID(7), lannister = new AccountID(8);
            EntityID winterfell = place(rules, 100, rules.Playmat.EntityID, null, "Winterfell", unit(IronTypes.Land));
            EntityID riverrun = place(rules, 101, rules.Playmat.EntityID, null, "Riverrun", unit(IronTypes.Land));
            // Four steps let both areas reach the animation entities before token() looks them up
            // there.
            Engine.RunUntil(() => false, 4);
            (AreaOrderTokenRenderer renderer, Animator animator) token(EntityID area)
            {
                EntityComponent entity = Finder.FindOrThrow<IronBaseMatch>().MatchData.AnimationEntities[area];
                var units = draw<AreaUnitRenderer>(entity, r =>
                {
                    // The one anchor at (3,0,3), where the area's footman stands.
                    Set(r, "unitAnchors", new[] { new Vector3(3, 0, 3) });
                    Set(r, "unitRotations", new[] { Quaternion.identity });
                    Set(r, "footmanPrefab", new GameObject("Footman", typeof(SubscriptionProvider)));
                });
                var tokenProvider = new GameObject("Token").AddComponent<SubscriptionProvider>();
                AreaOrderTokenRenderer renderer = draw<AreaOrderTokenRenderer>(entity, r =>
                {
                    r.gameObject.AddComponent<Animator>();
                    Set(r, "orderTokenProvider", tokenProvider);
                    Set(r, "areaUnitRenderer", units);
                    Set(r, "cameraPositionEffect", r.gameObject.AddComponent<iron.match.renderers.PlayEffectOnCameraPosition>());
                });
                // The token starts at height 1. It keeps that height when it moves over the unit.
                renderer.transform.position = new Vector3(0, 1, 0);
                return (renderer, renderer.GetComponent<Animator>());
            }
            var mine = token(winterfell);
            var theirs = token(riverrun);
            Engine.Step();

            place(rules, 102, winterfell, stark, "Footman", unit(IronTypes.Footman));
            // Stark's order is visible to Stark only, and Stark is the local account. Lannister's
            // order below is visible to Lannister only.
            place(rules, 103, winterfell, stark, "Order", unit(IronTypes.OrderToken), IronAttributes.VisibleToAccounts.Factory(new List<AccountID> { stark }));
            place(rules, 104, riverrun, lannister, "Footman", unit(IronTypes.Footman));
            place(rules, 105, riverrun, lannister, "Order", unit(IronTypes.OrderToken), IronAttributes.VisibleToAccounts.Factory(new List<AccountID> { lannister }));
            Engine.RunUntil(() => false, 6);

            // Stark's own order stands face up over his footman, at the token's height; Lannister's stays face down.
            Assert.True(mine.animator.GetBool("IsPlaced") && mine.animator.GetBool("IsShown"));
            // Moved over the footman's anchor at (3,0,3), keeping its own height of 1.
            Assert.Equal(new Vector3(3, 1, 3), mine.renderer.transform.position);
            Assert.True(theirs.animator.GetBool("IsPlaced"));
            Assert.False(theirs.animator.GetBool("IsShown"));

            // Revealed to all in the action phase, it turns face up.
            rules.Send(new AttributeModified { EntityID = rules.Playmat.EntityID, Attribute = IronAttributes.Phase.Factory(2) });
            // Entity 105 is Lannister's order, and its visibility list is cleared.
            rules.Send(new AttributeModified { EntityID = new EntityID(105), Attribute = IronAttributes.VisibleToAccounts.Factory(new List<AccountID>()) });
            Engine.RunUntil(() => false, 4);
            Assert.True(theirs.animator.GetBool("IsShown"));
        }
    }
}
