/*
 * Feeds house-and-score data to item providers for an objective card. A public objective card
 * fills only the first provider with the card's own house and score. Any other card starts from
 * the viewing player's house and walks the fixed house order with wraparound, taking one provider
 * per step. Scores come from per-house points attributes on the card, and -1 means no score.
 */
using System;
using System.Collections.Generic;
using solnerex.core;
using solnerex.core.match;
using iron.camera;
using iron.match.entities;
using IronCanis.data;
using IronCanis.data.attributes;
using UnityEngine;

namespace iron.match.renderers.objectives
{
    public class ObjectiveCardRenderer : VersionedSubscriber<EntityComponent>
    {
        [SerializeField] private List<SubscriptionProvider> itemProviders = null;
        
        /// <summary>
        /// This is the cycle dirtyUpdate walks; only these four houses have a points attribute in
        /// getScoreForHouse.
        /// </summary>
        private readonly FamilyHouses[] houseOrder = { 
            FamilyHouses.Stark,
            FamilyHouses.Lannister,
            FamilyHouses.Baratheon,
            FamilyHouses.Arryn
        };
        private bool publicObjective;

        protected override void modelChanged()
        {
            base.modelChanged();
            // A null model yields false here, because the null result never equals
            // PublicObjective.
            publicObjective = model?.GetAttribute(IronAttributes.CardFrame)?.Value == CardFrames.PublicObjective;
            if (model != null)
            {
                // A new non-null model is refreshed at once rather than waiting for a dirty
                // update.
                dirtyUpdate();
            }
        }

        protected override void dirtyUpdate()
        {
            if (publicObjective)
            {
                var houseEnum = model.GetAttribute(IronAttributes.House).Value.Value;
                var score = getScoreForHouse(houseEnum);
                itemProviders[0].Data = new solnerex.core.data.composition.DataComposition(new ObjectiveHouseItemData(houseEnum, score));
                return;
            }

            var match = Finder.FindOrThrow<IronBaseMatch>();
            // The owner two levels up decides the player; when there is no owner or the account ID
            // is empty, the local player is used.
            var player = model.Parent?.Parent?.OwningPlayerID == null || model.Parent?.Parent?.OwningPlayerID == Canis.utils.ids.AccountID.Empty ? match.GetLocalPlayerEntity() 
                : match.MatchData.AnimationEntities.GetPlayerByAccount(model.Parent?.Parent?.OwningPlayerID);
            
            var varHouseEnum = player.GetAttribute(IronAttributes.House).Value.Value;
            // This is the starting position in houseOrder; for example, Baratheon gives index 2.
            var houseIndex = Array.IndexOf(houseOrder, varHouseEnum );

            foreach (var itemProvider in itemProviders)
            {
                var current = houseOrder[houseIndex];
                // A score of -1 means missing, so that provider keeps its previous data while the
                // house index still advances.
                if (getScoreForHouse(current) >= 0)
                {
                    itemProvider.Data = new solnerex.core.data.composition.DataComposition(new ObjectiveHouseItemData(current, getScoreForHouse(current)));
                }
                // The index wraps around, so a Baratheon player with three providers gets
                // Baratheon, Arryn and Stark.
                houseIndex = ++houseIndex % (houseOrder.Length);
            }
        }

        private int getScoreForHouse(FamilyHouses house)
        {
            Canis.attributes.IAttribute<int?> attribute = null;
            switch(house)
            {
                case (FamilyHouses.Stark):
                    attribute = model.GetAttribute(IronAttributes.AFFCStarkPoints);
                    break;
                case (FamilyHouses.Lannister):
                    attribute = model.GetAttribute(IronAttributes.AFFCLannisterPoints);
                    break;
                case (FamilyHouses.Baratheon):
                    attribute = model.GetAttribute(IronAttributes.AFFCBaratheonPoints);
                    break;
                case (FamilyHouses.Arryn):
                    attribute = model.GetAttribute(IronAttributes.AFFCArrynPoints);
                    break;
                default:
                    break;
            }
            
            if (attribute != null && attribute.Value.HasValue)
            {
                return attribute.Value.Value;
            }

            return -1;
        }
    }
}
