/*
 * Chooses the material and tooltip key of an order token from its OrderType list, HasStar flag and
 * Strength. dirtyUpdate handles multi-order tokens through two known combinations and single
 * orders through a chain of checks. It then applies the chosen material to tokenRenderer, or
 * clears the tooltip when nothing matched. modelChanged caches the Strength attribute so the
 * version override can fold its version in.
 */
using Canis;
using Canis.attributes;
using iron.moz;
using IronCanis.data;
using IronCanis.data.attributes;
using System;
using System.Linq;
using UnityEngine;

namespace iron.match.renderers.token
{
    public class OrderTokenRenderer : VersionedSubscriber<solnerex.core.match.EntityComponent>
    {
        /// <summary>
        /// Keys passed to orderMoz.SetTooltip; each branch below sets the key that goes with its
        /// material.
        /// </summary>
        private const string RaidTooltip = "tooltip.orders.Raid";
        private const string RaidStarTooltip = "tooltip.orders.RaidStar";
        private const string RaidSupportTooltip = "tooltip.orders.RaidSupport";
        private const string MarchTooltip = "tooltip.orders.March";
        private const string MatchMinusOneTooltip = "tooltip.orders.MarchMinusOne";
        private const string MarchPlusOneTooltip = "tooltip.orders.MarchPlusOne";
        private const string DefensePlusOneTooltip = "tooltip.orders.DefensePlusOne";
        private const string DefensePlusTwoTooltip = "tooltip.orders.DefensePlusTwo";
        private const string DefensePlusThreeTooltip = "tooltip.orders.DefensePlusThree";
        private const string DefensePlusFourTooltip = "tooltip.orders.DefensePlusFour";
        private const string DefensePlusOneMusterTooltip = "tooltip.orders.DefensePlusOneMuster";
        private const string SupportTooltip = "tooltip.orders.Support";
        private const string SupportPlusOneTooltip = "tooltip.orders.SupportPlusOne";
        private const string ConsolidatePowerTooltip = "tooltip.orders.ConsolidatePower";
        private const string ConsolidatePowerMusterTooltip = "tooltip.orders.ConsolidatePowerMuster";
        /// <summary>
        /// Starred orders use the Special materials; defence and march variants are picked by
        /// strength, and musterDefense and raidSupport by order combination.
        /// </summary>
        [SerializeField]
        private Renderer tokenRenderer;
        [SerializeField]
        private Material consolidatePower;
        [SerializeField]
        private Material consolidatePowerSpecial;
        [SerializeField]
        private Material defense;
        [SerializeField]
        private Material defenseSpecial;
        [SerializeField]
        private Material defenseSpecial4;
        [SerializeField]
        private Material defense2;
        [SerializeField]
        private Material defense3;
        [SerializeField]
        private Material march;
        [SerializeField]
        private Material march2;
        [SerializeField]
        private Material marchSpecial;
        [SerializeField]
        private Material raid;
        [SerializeField]
        private Material raidSpecial;
        [SerializeField]
        private Material support;
        [SerializeField]
        private Material supportSpecial;
        [SerializeField]
        private Material raidSupport;
        [SerializeField]
        private Material musterDefense;
        [SerializeField]
        private Material marchNoNumber;
        [SerializeField]
        private TextMoz orderMoz;

        /// <summary>
        /// Cached in modelChanged; null while no model is bound.
        /// </summary>
        private ReadOnlyAttribute strengthAttribute;

        protected override void modelChanged()
        {
            // Reread on every model change so the version never follows a previous entity's
            // strength.
            base.modelChanged();
            strengthAttribute = model?.GetAttribute(IronAttributes.Strength);
        }

        protected override void dirtyUpdate()
        {
            Material selectedMaterial = null;
            var hasStar = model.GetAttribute(IronAttributes.HasStar).Value ?? false;
            var orders = model.GetAttribute(IronAttributes.OrderType).Value;
            // A null order list gives null > 1, which is false, so it takes the single-order
            // branch where every check fails.
            var hasMultipleOrders = orders?.Count > 1;
            if (hasMultipleOrders)
            {
                // Both combination checks run; if all four orders are present, raid plus support,
                // checked second, wins. Any other pair selects nothing.
                if (orders.Contains(OrderTypes.Muster) && orders.Contains(OrderTypes.Defense))
                {
                    selectedMaterial = musterDefense;
                    orderMoz.SetTooltip(DefensePlusOneMusterTooltip);
                }

                if (orders.Contains(OrderTypes.Raid) && orders.Contains(OrderTypes.Support))
                {
                    selectedMaterial = raidSupport;
                    orderMoz.SetTooltip(RaidSupportTooltip);
                }
            }
            else
            {
                // The single-order checks are separate ifs; a later match would overwrite an
                // earlier one, but with one order only one matches.
                if (orders?.Contains(OrderTypes.ConsolidatePower) == true)
                {
                    if (hasStar)
                    {
                        selectedMaterial = consolidatePowerSpecial;
                        orderMoz.SetTooltip(ConsolidatePowerMusterTooltip);
                    }
                    else
                    {
                        selectedMaterial = consolidatePower;
                        orderMoz.SetTooltip(ConsolidatePowerTooltip);
                    }
                }

                if (orders?.Contains(OrderTypes.Defense) == true)
                {
                    // Strength is read fresh here rather than through the cached attribute; a
                    // missing value counts as 0.
                    var strength = model.GetAttribute(IronAttributes.Strength).Value ?? 0;
                    if (hasStar)
                    {
                        // Starred defence: strength 4 gets its own material and key, and any other
                        // strength gets the special material with the plus-two key.
                        if (strength == 4)
                        {
                            selectedMaterial = defenseSpecial4;
                            orderMoz.SetTooltip(DefensePlusFourTooltip);
                        }
                        else
                        {
                            selectedMaterial = defenseSpecial;
                            orderMoz.SetTooltip(DefensePlusTwoTooltip);
                        }
                    }
                    else
                    {
                        // Unstarred defence: 3 and 2 get their own materials; every other value,
                        // including 0 and 1, falls to the plain plus-one material.
                        if (strength == 3)
                        {
                            selectedMaterial = defense3;
                            orderMoz.SetTooltip(DefensePlusThreeTooltip);
                        }
                        else if (strength == 2)
                        {
                            selectedMaterial = defense2;
                            orderMoz.SetTooltip(DefensePlusTwoTooltip);
                        }
                        else 
                        {
                            selectedMaterial = defense;
                            orderMoz.SetTooltip(DefensePlusOneTooltip);
                        }
                    }
                }

                if (orders?.Contains(OrderTypes.March) == true)
                {
                    if (hasStar)
                    {
                        selectedMaterial = marchSpecial;
                        orderMoz.SetTooltip(MarchPlusOneTooltip);
                    }
                    else
                    {
                        var strength = model.GetAttribute(IronAttributes.Strength).Value ?? 0;
                        // Unstarred march with strength 0 uses march2, or marchNoNumber in the
                        // tutorial scenario keyed Tutorial01, with the plain March key. Any
                        // nonzero strength uses march with the minus-one key.
                        if(strength == 0)
                        {
                            var match = solnerex.core.Finder.FindOrThrow<IronBaseMatch>();
                            if (match.IsTutorial && match.GetScenarioKey() == "Tutorial01")
                            {
                                selectedMaterial = marchNoNumber;
                            }
                            else
                            {
                                selectedMaterial = march2;
                            }

                            orderMoz.SetTooltip(MarchTooltip);
                        }
                        else
                        {
                            selectedMaterial = march;
                            orderMoz.SetTooltip(MatchMinusOneTooltip);
                        }
                    }
                }

                if (orders?.Contains(OrderTypes.Raid) == true)
                {
                    // Raid and Support below follow one pattern: the star picks the special
                    // material and key.
                    if (hasStar)
                    {
                        selectedMaterial = raidSpecial;
                        orderMoz.SetTooltip(RaidStarTooltip);
                    }
                    else
                    {
                        selectedMaterial = raid;
                        orderMoz.SetTooltip(RaidTooltip);
                    }
                }

                if (orders?.Contains(OrderTypes.Support) == true)
                {
                    if (hasStar)
                    {
                        selectedMaterial = supportSpecial;
                        orderMoz.SetTooltip(SupportPlusOneTooltip);
                    }
                    else
                    {
                        selectedMaterial = support;
                        orderMoz.SetTooltip(SupportTooltip);
                    }
                }
            }

            // sharedMaterial swaps the renderer's material without a per-instance copy. When
            // nothing matched, the previous material stays and only the tooltip is cleared; e.g. a
            // token with March and Raid ends here.
            if (selectedMaterial != null)
            {
                tokenRenderer.sharedMaterial = selectedMaterial;
                return;
            }
            orderMoz.SetTooltip(string.Empty);
        }

        /// <summary>
        /// Adding the strength version means a strength change alone triggers a redraw. A null
        /// strength attribute adds 0, so base.version is kept.
        /// </summary>
        protected override ulong version => base.version + (strengthAttribute?.Version ?? 0);
    }
}
