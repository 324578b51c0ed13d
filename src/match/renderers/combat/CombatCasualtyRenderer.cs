/*
 * Shows a combat's casualty icons (swords, fortifications, skulls) in a fixed set of icon slots
 * and tells the animator how many slots to show. Each slot is a SubscriptionProvider given a new
 * DataComposition that holds one CasualtyIconDataComponent. The CasualtyIcons integer drives the
 * animator. Up to MaxSlots icons each get their own slot and tooltip; above that, swords and
 * fortifications are collapsed into counted icons.
 */
using solnerex.core.data;
using solnerex.core.data.composition;
using Google.Protobuf;
using iron.match.components;
using iron.match.entities;
using iron.match.events;
using iron.match.presentation;
using iron.moz;
using iron.pipes;
using iron.ui;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace iron.match.renderers.combat
{
    public class CombatCasualtyRenderer : VersionedSubscriber<CombatCasualtyDataComponent>
    {
        /// <summary>
        /// Hashed once so that each SetInteger call skips hashing the parameter name.
        /// </summary>
        private static readonly int CasualtyIcons = Animator.StringToHash("CasualtyIcons");

        private readonly string fortificationTooltip = "tooltip.combatcasualty.fortification";
        private readonly string swordTooltip = "tooltip.combatcasualty.sword";
        private readonly string skullTooltip = "tooltip.combatcasualty.skull";

        [SerializeField] private Animator animator = null;
        [SerializeField] private SubscriptionProvider[] iconProviders = null;
    
        private const int MaxSlots = 4;

        protected override void dirtyUpdate()
        {
            //Swords, shields, skulls
            int totalStrengthIcons = model.Swords + model.Fortifications + model.Skulls;
            
            // Example: 3 swords, 1 fortification and 1 skull total 5. Slot 0 shows a sword count
            // of 3, slot 1 a fortification count of 1, slots 2 and up each show one skull, and the
            // animator gets 2 + 1 = 3.
            if (totalStrengthIcons > MaxSlots)
            {
                //Display count
                CasualtyIconDataComponent swordIconModel = new CasualtyIconDataComponent(IconType.Sword, model.Swords);
                iconProviders[0].Data = new DataComposition(swordIconModel);
                
                CasualtyIconDataComponent fortIconModel = new CasualtyIconDataComponent(IconType.Fortification, model.Fortifications);
                iconProviders[1].Data = new DataComposition(fortIconModel);

                if (model.Skulls > 0)
                {
                    for (int i = 2; i < iconProviders.Length; i++)
                    {
                        iconProviders[i].Data = new DataComposition(new CasualtyIconDataComponent(IconType.Skull, 1));                         
                    }

                    animator.SetInteger(CasualtyIcons, 2 + model.Skulls);
                }
                else
                {
                    animator.SetInteger(CasualtyIcons, 2);
                }
            }
            else
            {
                // j is the next free slot; the three loops fill swords, then fortifications, then
                // skulls, in that order. The total here is at most MaxSlots, so iconProviders must
                // hold at least that many entries to stay in range.
                int j = 0;
                
                for (int i = 0; i < model.Swords; i++)
                {
                    iconProviders[j].Data = new DataComposition(new CasualtyIconDataComponent(IconType.Sword, 1));
                    iconProviders[j].GetComponentInChildren<TextMoz>().SetTooltip(swordTooltip);
                    ++j;
                }
                
                for (int i = 0; i < model.Fortifications; i++)
                {
                    iconProviders[j].Data = new DataComposition(new CasualtyIconDataComponent(IconType.Fortification, 1));
                    iconProviders[j].GetComponentInChildren<TextMoz>().SetTooltip(fortificationTooltip);
                    ++j;
                }

                for (int i = 0; i < model.Skulls; i++)
                {
                    iconProviders[j].Data = new DataComposition(new CasualtyIconDataComponent(IconType.Skull, 1));
                    iconProviders[j].GetComponentInChildren<TextMoz>().SetTooltip(skullTooltip);
                    ++j;
                }

                animator.SetInteger(CasualtyIcons, totalStrengthIcons);
            }
        }
    }
}
