/*
 * Fills the deck-inspection panel with the inspected player's objective cards each time it is
 * enabled. The house-goal card goes to houseObjective. The remaining cards fill privateObjectives
 * in order and are shown only when the inspected entity is the local player. Unused slots are
 * hidden.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using solnerex.core;
using solnerex.core.data.composition;
using solnerex.core.match;
using IronCanis.data;
using IronCanis.data.attributes;
using IronCanis.match;
using UnityEngine;
using UnityEngine.UI;

namespace iron.match.renderers.player
{
    public class PlayerObjectiveInspection : MonoBehaviour
    {
        [SerializeField] private SubscriptionProvider deckInspectionProvider;
        [SerializeField] private SubscriptionProvider houseObjective;
        [SerializeField] private SubscriptionProvider[] privateObjectives;

        void OnEnable()
        {
            EntityComponent local = deckInspectionProvider.Data.GetOne<EntityComponent>();
            // Single throws unless exactly one child is named "ObjectivesHand".
            List<EntityComponent> objectiveChildren = local.Children.Single(a => a.EntityName == "ObjectivesHand").Children.ToList();
            bool showsObjectives = Finder.FindOrThrow<IronBaseMatch>().GetLocalPlayerEntity() == local;
            int offset = 0;

            for (int i = 0; i < objectiveChildren.Count; i++)
            {
                if (objectiveChildren[i].GetAttribute(IronAttributes.CardFrame).Value == CardFrames.HouseGoal)
                {
                    houseObjective.Data = objectiveChildren[i];
                    // Later private cards shift down one slot: for [A, house goal, B], A goes to
                    // slot 0 and B to slot 1, and hiding starts at 3 - 1 = 2.
                    offset = 1;
                }
                else
                {
                    privateObjectives[i-offset].gameObject.SetActive(showsObjectives);
                    if (showsObjectives)
                    {
                        privateObjectives[i-offset].Data = objectiveChildren[i];
                    }
                }
            }

            for (int i = objectiveChildren.Count - offset; i < privateObjectives.Length; i++)
            {
                privateObjectives[i].gameObject.SetActive(false);
            }
        }
    }
}
