/*
 * Drives a star animator for one player's place on the King's Court track. The number of stars
 * comes from the playmat's KingsCourtData list, at the player's index in KingsCourtTrack. The
 * three Used flags come from how many revealed entities in the current selection choice carry
 * HasStar. modelChanged caches both playmat attributes and an optional SelectionProvider. version
 * adds the base version, the track's version and the provider's offer version, so a change in any
 * of them changes the total.
 */
using System.Collections.Generic;
using Canis.attributes;
using solnerex.core;
using solnerex.core.match;
using IronCanis.data;
using IronCanis.data.attributes;
using iron.match.selection;
using iron.match.selection.nodes;
using iron.util;
using UnityEngine;


namespace iron.match.renderers.player
{
    public class AvailableStarRenderer : VersionedSubscriber<EntityComponent>
    {
        [SerializeField]
        private Animator starAnimator;
        
        private readonly int StarQuantityHash = Animator.StringToHash("StarQuantity");
        private readonly int Star1UsedHash = Animator.StringToHash("Star1Used");
        private readonly int Star2UsedHash = Animator.StringToHash("Star2Used");
        private readonly int Star3UsedHash = Animator.StringToHash("Star3Used");
        
        /// <summary>
        /// Stays null when no SelectionProvider is found; getPlacedStars and version both allow for
        /// that.
        /// </summary>
        private SelectionProvider selectionProvider;

        private IAttribute<List<FamilyHouses>> kingsCourtTrack;
        private IAttribute<List<int>> kingsCourtStars;
        
        
        /// <summary>
        /// Does not call the base version. The selection provider may be null here;
        /// getPlacedStars and version allow for that.
        /// </summary>
        protected override void modelChanged()
        {
            // find the selection provider, if there is one
            Finder.TryFind(out selectionProvider);
            // from the model, go find the playermat
            EntityComponent entity = Finder.FindOrThrow<IronBaseMatch>().MatchData.AnimationEntities.Playmat;
            
            // Both attributes are read from the playmat entity, not from this player's model.
            kingsCourtTrack = entity.GetAttribute(IronAttributes.KingsCourtTrack);
            kingsCourtStars = entity.GetAttribute(IronAttributes.KingsCourtData);
        }

        protected override void dirtyUpdate()
        {
            // With no track list yet, the animator is left unchanged.
            if (kingsCourtTrack.Value != null)
            {
                int placedStars = getPlacedStars();
                int spot = getKingsCourtSpot();
                // A house that is not on the track gives -1, and the animator is left unchanged.
                if (spot > -1)
                {
                    // The player's track position selects the star count. Example: a house third
                    // in the track order gives spot 2, so totalStars is KingsCourtData[2].
                    int totalStars = kingsCourtStars.Value[Mathf.Clamp(spot, 0, kingsCourtStars.Value.Count)];
                    
                    starAnimator.SetInteger(StarQuantityHash, totalStars);
                    // Example: with two placed stars, Star1Used and Star2Used are true and
                    // Star3Used is false.
                    starAnimator.SetBool(Star1UsedHash, placedStars >= 1);
                    starAnimator.SetBool(Star2UsedHash, placedStars >= 2);
                    starAnimator.SetBool(Star3UsedHash, placedStars >= 3);
                }
            }
        }

        private int getKingsCourtSpot()
        {
            List<FamilyHouses> kingsCourtOrder = kingsCourtTrack.Value;
            // A null House is looked up as Neutral, and IndexOf returns -1 when the house is
            // absent.
            int spot = kingsCourtOrder.IndexOf(model.GetAttribute(IronAttributes.House).Value ?? FamilyHouses.Neutral);
            return spot;
        }
        
        /// <summary>
        /// Get the number of stars in the current <see cref="RevealEntityListTargetInformationNode"/>
        /// </summary>
        /// <returns>The number of stars, or 0 if the current target is not a <see cref="RevealEntityListTargetInformationNode"/></returns>
        protected int getPlacedStars()
        {
            // A missing provider, or a current choice of any other node type, gives 0.
            if (selectionProvider?.CurrentChoice is RevealEntityListTargetInformationNode starList)
            {
                int result = 0;
                IronBaseMatch match = Finder.FindOrThrow<IronBaseMatch>();
                foreach (var entityCollection in starList.RevealedEntities)
                {
                    // Entities not found in AnimationEntities are skipped, as are those whose
                    // parent is the OrderPool entity.
                    if (match.MatchData.AnimationEntities.All.TryGetValue(entityCollection.Key, out var entityComponent)
                        && entityComponent.Parent.EntityName != "OrderPool")
                    {
                        bool? hasStar = entityComponent.GetAttribute(IronAttributes.HasStar).Value;
                        // A null HasStar counts as no star.
                        if (hasStar ?? false)
                        {
                            result += 1;
                        }
                    }
                }
                return result;
            }

            return 0;
        }
        
        /// <summary>
        /// A missing selection provider adds 0 to the sum.
        /// </summary>
        protected override ulong version => base.version + kingsCourtTrack.Version + (selectionProvider?.OfferVersion ?? 0);
    }
}
