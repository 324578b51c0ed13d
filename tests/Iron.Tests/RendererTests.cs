using System;
using System.Linq;
using Canis.attributes;
using Canis.entities;
using Canis.utils.ids;
using iron.match.renderers.area;
using iron.match.renderers.player;
using IronCanis.data;
using IronCanis.data.attributes;
using solnerex.core.match;
using UnityEngine;
using Xunit;
using static Iron.Tests.PromptTests;

namespace Iron.Tests
{
    public class RendererTests : IDisposable
    {
        // An entity tree changed as the match's messages change it (added, introduced, modified, removed).
        private class Tree : Entities
        {
            protected override EntityComponent createEntity(EntityID id, AccountID owningPlayerID, EntityComponent parent) =>
                new EntityComponent(id, owningPlayerID, new MutableAttributes());
        }

        private readonly Tree tree = new Tree();

        public RendererTests()
        {
            Engine.Reset();
            tree.Add(new EntityID(1), null, null);
        }

        public void Dispose()
        {
            Engine.Reset();
        }

        private static MutableAttribute<T> attr<T>(AttributeDefinition<T> definition, T value) =>
            new MutableAttribute<T>(definition) { Value = value };

        // Adds an entity under the parent and introduces it with its type and house.
        private EntityComponent add(long id, long parent, IronTypes type, FamilyHouses? house = null)
        {
            tree.Add(new EntityID(id), null, new EntityID(parent));
            var attributes = new MutableAttributes();
            attributes.Set(attr<IronTypes?>(IronAttributes.IronType, type));
            if (house != null)
            {
                attributes.Set(attr(IronAttributes.House, house));
            }
            tree.Introduce(new EntityID(id), type.ToString(), attributes);
            return tree[new EntityID(id)];
        }

        // A scene object drawing the entity: its provider and the component, whose fields are set before it wakes.
        private static T draw<T>(EntityComponent entity, Action<T> fields = null, Transform parent = null) where T : MonoBehaviour
        {
            var go = new GameObject(typeof(T).Name);
            go.SetActive(false);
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
            Set(footman.AddComponent<HouseMaterialRenderer>(), "houseMaterials",
                new[] { new HouseMaterialPair { House = FamilyHouses.Stark, HouseMaterial = starkMaterial } });
            EntityComponent area = add(2, 1, IronTypes.Area);
            var icon = new GameObject("PowerIcon");
            var anchors = new[] { new Vector3(0, 0, 0), new Vector3(0, 0, 5) };
            AreaUnitRenderer units = draw<AreaUnitRenderer>(area, r =>
            {
                Set(r, "unitAnchors", anchors);
                Set(r, "unitRotations", new[] { Quaternion.identity, Quaternion.identity });
                Set(r, "footmanPrefab", footman);
                Set(r, "knightPrefab", new GameObject("Knight", typeof(SubscriptionProvider)));
            });
            units.transform.position = new Vector3(0, 0, 4);
            draw<PowerControlIconRenderer>(area, r => Set(r, "icon", icon));
            Engine.Step();
            Assert.Equal(0, units.transform.childCount);

            EntityComponent unit = add(3, 2, IronTypes.Footman, FamilyHouses.Stark);
            add(4, 2, IronTypes.Knight, FamilyHouses.Stark);
            Engine.Step();
            Engine.Step();

            // Each unit stands on a free anchor, the first on the one nearest the area.
            Assert.Equal(new[] { "Footman", "Knight" }, units.transform.Cast<Transform>().Select(t => t.name));
            Transform figure = units.transform.GetChild(0);
            Assert.Equal("Footman", figure.name);
            Assert.Same(starkMaterial, figure.GetComponent<MeshRenderer>().sharedMaterial);
            Assert.Equal(new Vector3(0, 0, 5), figure.position);
            Assert.Same(figure, units.GetUnitTransform(unit));
            Assert.False(icon.activeSelf);

            tree.Remove(unit.EntityID);
            add(5, 2, IronTypes.PowerToken);
            tree.ModifyAttribute(area.EntityID, attr<FamilyHouses?>(IronAttributes.House, FamilyHouses.Stark));
            Engine.Step();
            Engine.Step();

            Assert.Equal("Knight", units.transform.Cast<Transform>().Single().name);
            Assert.Equal(new Vector3(0, 0, 0), units.GetFirstUnitAnchor());
            Assert.True(icon.activeSelf);
        }
    }
}
