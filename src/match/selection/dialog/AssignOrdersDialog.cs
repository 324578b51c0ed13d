/*
 * Fills a grid with one token per revealed Order entity, choosing a prefab from the entity's order
 * types, star flag and strength. selectionNode must be a RevealEntityListTargetInformationNode, or
 * the cast throws. Tokens are built only while instantiatedEntities is empty, so later populates
 * reuse the existing grid.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Canis.attributes;
using solnerex.core;
using solnerex.core.data.composition;
using solnerex.core.match;
using iron.match.selection.nodes;
using iron.mods.player;
using IronCanis.data;
using IronCanis.data.attributes;
using IronCanis.match;
using UnityEngine;

namespace iron.match.selection.dialog
{
    public class AssignOrdersDialog : SlideOutSelectionDialog
    {
        /// <summary>
        /// Tokens are instantiated as children of this transform.
        /// </summary>
        [SerializeField]
        protected Transform tokenGrid;
        //Order Assignment Tokens
        [SerializeField]
        private GameObject consolidatePowerPrefab;
        [SerializeField]
        private GameObject consolidatePowerSpecialPrefab;
        [SerializeField]
        private GameObject defensePrefab;
        [SerializeField]
        private GameObject defenseSpecialPrefab;
        [SerializeField]
        private GameObject marchPrefab;
        [SerializeField]
        private GameObject march2Prefab;
        [SerializeField]
        private GameObject marchSpecialPrefab;
        [SerializeField]
        private GameObject raidPrefab;
        [SerializeField]
        private GameObject raidSpecialPrefab;
        [SerializeField]
        private GameObject supportPrefab;
        [SerializeField]
        private GameObject supportSpecialPrefab;
        [SerializeField]
        private GameObject defense3Prefab;
        [SerializeField]
        private GameObject raidSupportPrefab;

        [SerializeField]
        private GameObject musterDefensePrefab;
        [SerializeField]
        private GameObject marchNoNumberPrefab;

        /// <summary>
        /// A non-empty list suppresses any rebuild in populateDialog.
        /// </summary>
        protected List<GameObject> instantiatedEntities = new List<GameObject>();
        
        protected override void populateDialog()
        {
            populateDialog((RevealEntityListTargetInformationNode)selectionNode);
        }

        private void populateDialog(RevealEntityListTargetInformationNode revealEntityListTargetInformationNode)
        { 
            if (instantiatedEntities.Count == 0)
            {
                var match = Finder.FindOrThrow<IronBaseMatch>();

                var entities = new List<EntityComponent>();

                foreach (var id in revealEntityListTargetInformationNode.RevealedEntities.Keys)
                {
                    // The IronType is read through the AnimationEntities indexer, but the entity
                    // kept is the one from AnimationEntities.All.
                    var source = match.MatchData.AnimationEntities[id];

                    var iron = source.GetAttribute(IronAttributes.IronType).Value;

                    if (iron == IronTypes.Order)
                        entities.Add(match.MatchData.AnimationEntities.All[id]);
                }


                //Sort the order tokens
                entities = entities.OrderBy((component =>
                {
                    var types = component.GetAttribute(IronAttributes.OrderType).Value;

                    if (types.Any())
                    {
                        return getValueFromType(types.First());
                    }
                    return 10;

                })).ThenBy((c => c.GetAttribute(IronAttributes.HasStar).Value ?? false)).ThenBy((c) => c.GetAttribute(IronAttributes.Strength).Value ?? 0).ToList();

                foreach (var entity in entities)
                {
                    var types = entity.GetAttribute(IronAttributes.OrderType).Value;

                    var special = entity.GetAttribute(IronAttributes.HasStar).Value ?? false;

                    var orderTypes = entity.GetAttribute(IronAttributes.OrderType).Value;
                    GameObject prefab = null;
                    // Only the Muster+Defense and Raid+Support combinations have prefabs. Any
                    // other multi-type token keeps a null prefab and throws below.
                    if (orderTypes?.Count > 1)
                    {
                        if (orderTypes.Contains(OrderTypes.Muster) && orderTypes.Contains(OrderTypes.Defense))
                            prefab = musterDefensePrefab;
                        if (orderTypes.Contains(OrderTypes.Raid) && orderTypes.Contains(OrderTypes.Support))
                            prefab = raidSupportPrefab;
                    }
                    else
                    {
                        // With at most one type, only one of these checks can match. A null or
                        // empty type list matches none and throws below.
                        if (orderTypes?.Contains(OrderTypes.ConsolidatePower) == true)
                            prefab = special ? consolidatePowerSpecialPrefab : consolidatePowerPrefab;
                        // For Defense, a star takes precedence, then Strength exactly 3 selects
                        // defense3Prefab, and anything else selects the plain prefab.
                        if (orderTypes?.Contains(OrderTypes.Defense) == true) 
                            prefab = special ? defenseSpecialPrefab : 
                                (entity.GetAttribute(IronAttributes.Strength).Value ?? 0) == 3 ? defense3Prefab :
                                defensePrefab;
                        if (types?.Contains(OrderTypes.March) == true)
                        {
                            
                            // For March, a star picks the special prefab. Strength 0 (or null)
                            // gives the number-less token only in the "Tutorial01" tutorial
                            // scenario, and march2Prefab otherwise. Any other strength gives
                            // marchPrefab.
                            if (special) prefab = marchSpecialPrefab;
                            else if ((entity.GetAttribute(IronAttributes.Strength).Value ?? 0) == 0)
                            {
                                if (match.IsTutorial && match.GetScenarioKey() == "Tutorial01")
                                {
                                    prefab = marchNoNumberPrefab;
                                }
                                else
                                {
                                    prefab = march2Prefab;
                                }
                            }
                            else prefab = marchPrefab;

                        }
                        if (orderTypes?.Contains(OrderTypes.Raid) == true)
                            prefab = special ? raidSpecialPrefab : raidPrefab;
                        if (orderTypes?.Contains(OrderTypes.Support) == true)
                            prefab = special ? supportSpecialPrefab : supportPrefab;
                    }

                    if (prefab == null)
                        throw new InvalidOperationException($"Unhandled OrderType {types}");

                    // Passing false places the token in the grid's local space. Setting Data binds
                    // the token's subscribers to this entity.
                    var obj = Instantiate(prefab, tokenGrid, false);
                    obj.GetComponent<SubscriptionProvider>().Data = entity;

                    instantiatedEntities.Add(obj);
                }
            }
        }

        /// <summary>
        /// Ranks used for sorting: ConsolidatePower 0, Raid 1, March 2, Defense 3, Support 4. Every
        /// other type, such as Muster, shares 5.
        /// </summary>
        private static int getValueFromType(OrderTypes ot)
        {
            switch (ot)
            {
                case OrderTypes.ConsolidatePower:
                    return 0;
                case OrderTypes.Raid:
                    return 1;
                case OrderTypes.March:
                    return 2;
                case OrderTypes.Defense:
                    return 3;
                case OrderTypes.Support:
                    return 4;

                default:
                    return 5;
            }
        }
    }
}
