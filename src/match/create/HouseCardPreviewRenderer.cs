/*
 * Fills a fixed set of card slots with data built from a house's deck archetypes. When the
 * FeastForCrows flag is set, it also shows that house's objective card. Each slot gets a new
 * DataComposition wrapping a clone of the entity component that the IronArchetypeProvider returns
 * for the archetype.
 */
using System.Collections.Generic;
using Canis.utils.ids;
using solnerex.core;
using solnerex.core.data.composition;
using solnerex.core.match;
using IronCanis.archetypes;
using IronCanis.archetypes.cardArchs.AFeastForCrows.objectives;
using IronCanis.data;
using iron.data;
using iron.match.create.components;
using UnityEngine;
using IronCanis.data.attributes;

namespace iron.match.create
{
    public class HouseCardPreviewRenderer : MonoBehaviour
    {
        [SerializeField]
        private SubscriptionProvider[] houseCards;
        [SerializeField]
        private SubscriptionProvider objectiveCard;

        public void OpenHouseCardPreview(HouseInfoDataComponent houseInfoDataComponent)
        {
            // The Deck attribute is a list of archetype IDs indexed by slot number, so it must
            // hold at least houseCards.Length entries.
            var houseCardArchs = houseInfoDataComponent.Archetype.GetAttribute<List<ArchetypeID>>(IronAttributes.Deck).Value;

            IronArchetypeProvider archProvider = Finder.FindOrThrow<IronArchetypeProvider>();
            for (int i = 0; i < houseCards.Length; i++)
            {
                // A new ArchetypeID is built from the stored ID before the provider lookup.
                EntityComponent archetypeEntityComponent = archProvider[new ArchetypeID(houseCardArchs[i]._ID)];
                houseCards[i].Data = new DataComposition(archetypeEntityComponent.Clone());
            }

            // Visibility is set on every call, so opening a house without FeastForCrows hides an
            // objective slot left over from an earlier preview.
            objectiveCard.gameObject.SetActive(houseInfoDataComponent.FeastForCrows);

            if (houseInfoDataComponent.FeastForCrows)
            {
                IronArchetype objectiveCardArch = getObjectiveCardArchetype(houseInfoDataComponent.House);
                EntityComponent archetypeEntityComponent = archProvider[objectiveCardArch.ArchetypeID];

                objectiveCard.Data = new DataComposition(archetypeEntityComponent.Clone());
            }
        }

        private IronArchetype getObjectiveCardArchetype(FamilyHouses familyHouses)
        {
            canis.archetypes.Archetype objectiveCardArch = null;
            // Only Arryn, Baratheon, Lannister and Stark map to an objective archetype; for any
            // other house this method returns null.
            switch (familyHouses)
            {
                case FamilyHouses.Arryn:
                    objectiveCardArch = IronArchetypes.Instance.Get(AFFCArrynHouseObjective.archID);
                    break;
                case FamilyHouses.Baratheon:
                    objectiveCardArch = IronArchetypes.Instance.Get(AFFCBaratheonHouseObjective.archID);
                    break;
                case FamilyHouses.Lannister:
                    objectiveCardArch = IronArchetypes.Instance.Get(AFFCLannisterHouseObjective.archID);
                    break;
                case FamilyHouses.Stark:
                    objectiveCardArch = IronArchetypes.Instance.Get(AFFCStarkHouseObjective.archID);
                    break;
            }

            return ((IronArchetype)objectiveCardArch);
        }

    }
}
