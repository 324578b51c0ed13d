/*
 * Fills the alliance and support sections of a player's details view. For each pact type it looks
 * up the viewed player's pact and hides the section when there is none. Otherwise it gives each
 * member account to one house slot, as a data composition of that account's entity and the pact.
 */
using System.Collections.Generic;
using Canis.utils.ids;
using solnerex.core;
using solnerex.core.data.composition;
using solnerex.core.match;
using iron.chat.components;
using iron.match;
using UnityEngine;

namespace iron.chat.renderers
{
    /// <summary>
    /// Sets data for alliance and support pact houses.
    /// </summary>
    /// <seealso cref="VersionedSubscriber{EntityComponent}" />
    public class PlayerDetailsPactRenderer : VersionedSubscriber<EntityComponent>
    {
        [SerializeField]
        private GameObject alliancePactParent;
        
        [SerializeField]
        private SubscriptionProvider[] alliancePactProviders;


        [SerializeField]
        private GameObject supportPactParent;
        
        [SerializeField]
        private SubscriptionProvider[] supportPactProviders;


        protected override void dirtyUpdate()
        {
            setHouseDataFromPactType(AllianceMessenger.PactType.Alliance, alliancePactProviders, alliancePactParent);
            setHouseDataFromPactType(AllianceMessenger.PactType.Support, supportPactProviders, supportPactParent);
        }

        private void setHouseDataFromPactType(AllianceMessenger.PactType pactType, SubscriptionProvider[] providers,
                                              GameObject pactParent)
        {
            IronBaseMatch match = Finder.FindOrThrow<IronBaseMatch>();
            AllianceMessenger.Pact pact = AllianceMessenger.GetPlayerPactForType(model.OwningPlayerID, pactType);
            AccountID localPlayerId = match.GetLocalPlayerEntity().OwningPlayerID;

            bool displayPact = shouldDisplayPact(pact, localPlayerId);
                
            pactParent.SetActive(displayPact);

            if (!displayPact) return;
            
            // Slot i shows account i. Slots past the account count are hidden, and accounts past
            // the slot count are not shown. For example, two accounts with three providers turn on
            // slots 0 and 1 and hide slot 2.
            List<AccountID> allAccounts = pact.AllAccounts();
            for (var i = 0; i < providers.Length; i++)
            {
                SubscriptionProvider provider = providers[i];

                bool displayPactComponent = i < allAccounts.Count;
                
                provider.gameObject.SetActive(displayPactComponent);
                
                if (!displayPactComponent) continue;
                
                EntityComponent matchEntity = match.MatchData.AnimationEntities.GetPlayerByAccount(allAccounts[i]);

                // Each shown slot gets a new pact component and composition on every update, so
                // each slot's subscribers see the whole pact next to their own house entity.
                var pactHouseData = new PlayerPactDataComponent(pact);
                    
                provider.Data = new DataComposition(matchEntity.Clone(), pactHouseData);
            }
        }

        private bool shouldDisplayPact(AllianceMessenger.Pact pact, AccountID localPlayerId)
        {
            if (pact == null) return false;
            
            return pact.ContainsAccount(localPlayerId) || pact.HasAccounts();
        }

        /// <summary>
        /// Adding the two versions makes the renderer update when either the viewed entity or any
        /// pact state in AllianceMessenger changes.
        /// </summary>
        protected override ulong version => model.Version + AllianceMessenger.Version;
    }
}
