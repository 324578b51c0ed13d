/*
 * Drives the phase and sub-phase icon strip. dirtyUpdate pushes the current phase and action
 * sub-phase into two animator integers. Three public setters, which PhaseRenderer calls by phase
 * number, assign the icon sprites and tooltip keys for the Westeros, Planning or Action phase.
 * Both attribute references are cached in modelChanged.
 */
using System.Collections.Generic;
using System;
using solnerex.core.match;
using IronCanis.data;
using IronCanis.data.attributes;
using iron.match.renderers.player;
using solnerex.netcode.match.entities;
using UnityEngine;
using UnityEngine.UI;
using iron.moz;
using solnerex.core;

namespace iron.match.renderers.phase
{
    /**
     * Control the action subphase icon lineup
     */
    public class ActionSubPhaseRenderer : VersionedSubscriber<EntityComponent>
    {
        /// <summary>
        /// These are hashed once so SetInteger can use integer parameter IDs.
        /// </summary>
        private static readonly int SubPhase = Animator.StringToHash("SubPhaseIcons");
        private static readonly int SubPhaseGlow = Animator.StringToHash("SubPhaseGlow");
        
        [SerializeField]
        private Animator animator = null;
        [SerializeField]
        private HouseSpritePair[] spritePairs = null;
        [SerializeField] 
        private List<Image> subPhaseIcons = null;
        [SerializeField] 
        private List<Sprite> westerosSubPhaseSprites = null;
        [SerializeField] 
        private List<Sprite> planningSubPhaseSprites = null;
        [SerializeField] 
        private List<Sprite> actionSubPhaseSprites = null;
        [SerializeField]
        private List<TextMoz> tooltips = null;

        /// <summary>
        /// Set in modelChanged and read by dirtyUpdate and version.
        /// </summary>
        private Canis.attributes.ReadOnlyAttribute<int?> subPhaseAttr;
        private Canis.attributes.IAttribute<int?> phaseAttribute;
        private const string WesterosRevealTooltip = "tooltip.phases.westeros.reveal";
        private const string WesterosWildlingTooltip = "tooltip.phases.westeros.wildling";
        private const string WesterosCardsTooltip = "tooltip.phases.westeros.cards";
        private const string PlanningAssignTooltip = "tooltip.phases.planning.assign";
        private const string PlanningRevealTooltip = "tooltip.phases.planning.reveal";
        private const string PlanningRavenTooltip = "tooltip.phases.planning.raven";
        private const string ActionRaidTooltip = "tooltip.phases.action.raid";
        private const string ActionMarchTooltip = "tooltip.phases.action.march";
        private const string ActionPowerTooltip = "tooltip.phases.action.power";

        protected override void modelChanged()
        {
            base.modelChanged();
            phaseAttribute = model?.GetAttribute(IronAttributes.Phase);
            subPhaseAttr = model?.GetAttribute(IronAttributes.ActionSubPhase);
        }
        
        protected override void dirtyUpdate()
        {
            // A null value becomes -1 and then 1 is added, so a missing value sends 0 and phase 0
            // sends 1.
            var subPhase = subPhaseAttr.Value ?? -1;
            var phase = phaseAttribute.Value ?? -1;
            animator.SetInteger(SubPhase, phase + 1);
            animator.SetInteger(SubPhaseGlow, subPhase + 1);
        }

        /// <summary>
        /// westerosSubPhaseSprites needs at least as many entries as subPhaseIcons, and only the
        /// first three icons get tooltips.
        /// </summary>
        public void SetWesterosSubPhaseIcons()
        {
            for (int i = 0; i < subPhaseIcons.Count; i++)
            {
                subPhaseIcons[i].sprite = westerosSubPhaseSprites[i];

                if (i == 0)
                    tooltips[i].SetTooltip(WesterosRevealTooltip);
                else if (i == 1)
                    tooltips[i].SetTooltip(WesterosWildlingTooltip);
                else if (i ==2)
                    tooltips[i].SetTooltip(WesterosCardsTooltip);
            }
        }

        public void SetPlanningSubPhaseIcons()
        {
            for (int i = 0; i < subPhaseIcons.Count; i++)
            {
                if (i == 0)
                {
                    FamilyHouses playerHouse = Finder.FindOrThrow<IronBaseMatch>().GetLocalPlayerEntity().GetAttribute(IronAttributes.House).Value ?? FamilyHouses.Neutral;
                    // The first planning icon shows the local player's house crest, and falls back
                    // to Neutral when the house is unset.
                    subPhaseIcons[i].sprite = HouseSpritePair.GetHouseSprite(spritePairs, playerHouse);
                    tooltips[i].SetTooltip(PlanningAssignTooltip);
                }
                else
                {
                    // Planning sprites are offset by one because slot 0 holds the crest, so icon 2
                    // uses planningSubPhaseSprites[1].
                    subPhaseIcons[i].sprite = planningSubPhaseSprites[i-1];
                    if (i == 1)
                        tooltips[i].SetTooltip(PlanningRevealTooltip);
                    else if (i == 2)
                        tooltips[i].SetTooltip(PlanningRavenTooltip);
                }
            }
        }

        public void SetActionSubPhaseIcons()
        {
            for (int i = 0; i < subPhaseIcons.Count; i++)
            {
                // Follows the same layout as the Westeros setter: one sprite per icon, with
                // tooltips on the first three.
                subPhaseIcons[i].sprite = actionSubPhaseSprites[i];

                if (i == 0)
                    tooltips[i].SetTooltip(ActionRaidTooltip);
                else if (i == 1)
                    tooltips[i].SetTooltip(ActionMarchTooltip);
                else if (i == 2)
                    tooltips[i].SetTooltip(ActionPowerTooltip);
            }
        }

        /// <summary>
        /// Both the sub-phase and the phase attribute versions trigger a refresh of the animator values.
        /// </summary>
        protected override ulong version => unchecked(subPhaseAttr.Version + phaseAttribute.Version);
    }
}
