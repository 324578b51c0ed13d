using System;
using System.Linq;
using Canis.attributes;
using Canis.messages;
using Canis.messages.sequence;
using Canis.utils.ids;
using iron.camera;
using iron.match;
using iron.match.entities;
using iron.match.input;
using iron.match.renderers.area;
using iron.match.renderers.unit;
using IronCanis.data;
using IronCanis.data.attributes;
using IronCanis.match;
using iron.match.waypoints;
using solnerex.core.animation;
using UnityEngine;
using Xunit;
using static Iron.Tests.PromptTests;

namespace Iron.Tests
{
    public class MatchAnimationTests : IDisposable
    {
        public MatchAnimationTests()
        {
            Engine.Reset();
        }

        public void Dispose()
        {
            Engine.Reset();
        }

        // The match as SelectionTests starts it, the local player (account 1) Stark.
        internal static IronMatch startMatch() =>
            SelectionTests.startMatch(new IronPlayerMatchInitData("Me", new AccountID(1)) { StartingHouse = FamilyHouses.Stark }).Match;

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
        internal static EntityID add(IronMatch engine, int id, EntityID parent, string name, params IAttribute[] values)
        {
            engine.Send(new EntityAdded { EntityID = new EntityID(id), ParentEntityID = parent });
            engine.Send(new EntityIntroduced { EntityID = new EntityID(id), EntityName = name, AttributeMap = attributes(values) });
            return new EntityID(id);
        }

        // The playmat scene's camera rig over the board.
        internal static CameraControlProvider cameraRig()
        {
            new GameObject("Playmat").AddComponent<PlaymatPhysicsInput>().enabled = false;
            var bounds = new GameObject("Bounds").AddComponent<BoxCollider>();
            bounds.center = new Vector3(0f, 12.5f, 0f);
            bounds.size = new Vector3(40f, 15f, 40f);
            var camera = new GameObject("Camera") { tag = "MainCamera" }.AddComponent<Camera>();
            camera.transform.position = new Vector3(0f, 12.5f, -10f);
            camera.transform.rotation = Quaternion.Euler(50f, 0f, 0f);
            return LandingTests.Add<CameraControlProvider>("Rig", null, rig =>
            {
                Set(rig, "targetCamera", camera);
                Set(rig, "cameraBoundsCollider", bounds);
                Set(rig, "zoomLevels", new[] { 0.2f, 0.5f, 0.8f });
            });
        }

        // The playmat scene's map: one object per area with its node and one unit anchor.
        internal static AreaEntities board(params (IronNodeIndex node, Vector3 anchor)[] areas)
        {
            var map = new GameObject("Areas");
            map.SetActive(false);
            foreach (var (node, anchor) in areas)
            {
                var area = new GameObject(node.ToString());
                area.transform.SetParent(map.transform);
                area.AddComponent<SubscriptionProvider>();
                var units = LandingTests.Add<AreaUnitRenderer>("Units", area.transform, r =>
                {
                    Set(r, "unitAnchors", new[] { anchor });
                    Set(r, "unitRotations", new[] { Quaternion.identity });
                    Set(r, "footmanPrefab", Resources.Load<GameObject>("Tests/Footman"));
                });
                var entity = area.AddComponent<AreaEntity>();
                Set(entity, "nodeLocation", node);
                Set(entity, "areaUnitRenderer", units);
                Set(entity, "supplyIcons", new GameObject[0]);
                Set(entity, "powerIcons", new GameObject[0]);
            }
            var areaEntities = map.AddComponent<AreaEntities>();
            map.SetActive(true);
            return areaEntities;
        }

        // Issue 10 job 1: a footman added to the board stands on its area, marches to the next, the next
        // gains power, then the footman is killed back to its pool: the animation tree follows each message
        // and the figure walks, dies and is taken off the board.
        [Fact]
        public void BoardChangesFromTheRulesEngineAnimateTheFigureAndTheTree()
        {
            IronMatch engine = startMatch();
            EntityID map = add(engine, 100, engine.Playmat.EntityID, "Map");
            EntityID winterfell = add(engine, 101, map, "Winterfell", IronAttributes.Index.Factory((IronNodeIndex?)(IronNodeIndex)4));
            EntityID castleBlack = add(engine, 102, map, "CastleBlack", IronAttributes.Index.Factory((IronNodeIndex?)(IronNodeIndex)5));
            EntityID pool = add(engine, 103, engine.Playmat.EntityID, "FootmanPool");
            var tree = solnerex.core.Finder.FindOrThrow<IronBaseMatch>().MatchData.AnimationEntities;
            Engine.RunUntil(() => tree.All.ContainsKey(pool), 20);
            cameraRig();
            var areas = board(((IronNodeIndex)4, new Vector3(0f, 0f, 0f)), ((IronNodeIndex)5, new Vector3(1f, 0f, 1f)));

            EntityID footman = add(engine, 104, winterfell, "Footman", IronAttributes.IronType.Factory((IronTypes?)IronTypes.Footman),
                IronAttributes.House.Factory((FamilyHouses?)FamilyHouses.Stark));
            Assert.True(Engine.RunUntil(() => tree.All.TryGetValue(footman, out var unit) && areas.GetUnitTransform(unit) != null, 20));
            Transform figure = areas.GetUnitTransform(tree[footman]);
            Assert.Equal(Vector3.zero, figure.position);

            engine.Send(new EntityMoved { EntityID = footman, DestinationID = castleBlack });
            engine.Send(new AttributeModified { EntityID = castleBlack, Attribute = IronAttributes.Power.Factory((int?)2) });
            Assert.True(Engine.RunUntil(() => tree[castleBlack].GetAttribute(IronAttributes.Power).Value == 2, 600));
            Assert.Same(tree[castleBlack], tree[footman].Parent);
            Assert.Equal(new Vector3(1f, 0f, 1f), figure.position);
            Assert.Same(figure, areas.GetUnitTransform(tree[footman]));

            engine.Send(new SequenceStarted { SequenceID = new SequenceID(9), Name = "KillUnit" });
            engine.Send(new EntityMoved { EntityID = footman, DestinationID = pool });
            engine.Send(new SequenceEnded { SequenceID = new SequenceID(9) });
            Animator animator = figure.GetComponent<Animator>();
            Assert.True(Engine.RunUntil(() => animator.GetBool("Dead"), 20));
            Engine.Step();
            // The footman is on the board until its death clip ends.
            Assert.Same(tree[castleBlack], tree[footman].Parent);
            figure.GetComponent<AnimationSignal>().Signal("Unblock");
            Assert.True(Engine.RunUntil(() => tree[footman].Parent == tree[pool], 20));
            Engine.Step();
            Assert.True(figure == null);
            Assert.Null(areas.GetUnitTransform(tree[footman]));
        }

        [Fact]
        public void ShipMarchingRegistryFindsAStoredRouteInEitherDirection()
        {
            var registry = Resources.Load<ShipMarchingPathRegistry>("Tests/ShipMarchingPathRegistry");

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
