/*
 * Tracks what opponents are doing during a match. It keeps every given player's IsSelecting
 * attribute, lists the non-local players as Opponents, and holds the playmat's phase and action
 * sub-phase attributes. Version sums the base version with all these attributes' versions, so a
 * change to any of them gives a new version number.
 */
using System.Collections.Generic;
using Canis.attributes;
using Canis.utils.localization;
using solnerex.core;
using solnerex.core.data.composition;
using solnerex.core.match;
using IronCanis.data.attributes;

namespace iron.match.components
{
    public class OpponentActionDataComponent : VersionedDataComponent
    {

        private IAttribute<int?> phaseAttr;
        private IAttribute<int?> subPhaseAttr;
        private List<ReadOnlyAttribute<LocalizableText>> isSelectingAttrs;

        public OpponentActionDataComponent(List<EntityComponent> players)
        {
            IronBaseMatch match = Finder.FindOrThrow<IronBaseMatch>();

            Opponents = new List<EntityComponent>();
            isSelectingAttrs = new List<ReadOnlyAttribute<LocalizableText>>(players.Count);

            // The local player's IsSelecting attribute is still tracked for Version, but that
            // player is left out of Opponents.
            foreach (EntityComponent player in players)
            {
                ReadOnlyAttribute<LocalizableText> isSelectingAttr = player.GetAttribute(IronAttributes.IsSelecting);
                isSelectingAttrs.Add(isSelectingAttr);

                if (player == match.GetLocalPlayerEntity())
                {
                    continue;
                }

                Opponents.Add(player);
            }

            phaseAttr = match.MatchData.AnimationEntities.Playmat.GetAttribute(IronAttributes.Phase);
            subPhaseAttr = match.MatchData.AnimationEntities.Playmat.GetAttribute(IronAttributes.ActionSubPhase);
        }

        public List<EntityComponent> Opponents { get; }
        /// <summary>
        /// A missing phase or sub-phase reads as -1.
        /// </summary>
        public int Phase => phaseAttr.Value ?? -1;
        public int SubPhase => subPhaseAttr.Value ?? -1;
        
        
        public override ulong Version
        {
            get
            {
                // Example: base 3, two IsSelecting versions 2 and 5, phase 1 and sub-phase 4 give
                // 3 + 2 + 5 + 1 + 4 = 15.
                ulong version = base.Version;

                foreach (ReadOnlyAttribute<LocalizableText> attr in isSelectingAttrs)
                {
                    version += attr.Version;
                }

                return version + phaseAttr.Version + subPhaseAttr.Version;
            }
        }
    }
}
