/*
 * Presents a wildling card to the local player before running the child commands. The constructor
 * scans the children for the first attribute modification whose attribute holds an EntityID. It
 * keeps the modified entity as the player and the attribute value as the card to present. At run
 * time the card is presented only when that player is the local player's entity and the card
 * currently sits under the wildling deck. In every case the children then run in order.
 */
using System.Collections;
using System.Collections.Generic;
using solnerex.core;
using solnerex.core.commands;
using solnerex.core.match;
using Canis.utils.ids;
using IronCanis.data;
using iron.match.animation;
using UnityEngine;
using iron.match.commands;

namespace iron.match.sequences
{
    public class PresentCardSequence : IronSequenceCommand
    {
        /// <summary>
        /// Both IDs are left unassigned when no child matches, and executeSequence checks
        /// entityIDToPresent for that case.
        /// </summary>
        private readonly EntityID playerID;
        private readonly EntityID entityIDToPresent;

        [SequenceCommandConstructor("PresentCard")]
        public PresentCardSequence(SequenceID id, string name, IList<Command> sequence) : base(id, name, sequence)
        {
            for (int i = 0; i < sequence.Count; i++)
            {
                var possibleAttributeMod = sequence[i] as AttributeModifiedCommand;
                if (possibleAttributeMod != null)
                {
                    var IDAttribute = possibleAttributeMod.Attribute as Canis.attributes.IAttribute<EntityID>;
                    if (IDAttribute != null)
                    {
                        playerID = possibleAttributeMod.EntityID;
                        entityIDToPresent = IDAttribute.Value;
                        // Only the first matching command counts, and later ones are ignored.
                        break;
                    }
                }
            }
        }

        public override bool Blocking
        {
            get 
            {
                return true;
            }
        }

        protected override IEnumerator executeSequence()
        {
            if (entityIDToPresent != null)
            {
                var ironMatch = Finder.FindOrThrow<IronBaseMatch>();
                EntityComponent playerEntity = null;
                EntityComponent entity = null;
                // TryGetValue guards against IDs missing from the animation entities, and the
                // reference comparison limits the presentation to the local player.
                if (ironMatch.MatchData.AnimationEntities.All.TryGetValue(playerID, out playerEntity)
                    && playerEntity == ironMatch.GetLocalPlayerEntity())
                {
                    if (ironMatch.MatchData.AnimationEntities.All.TryGetValue(entityIDToPresent, out entity))
                    {
                        // A card under any other parent skips the presentation without a warning.
                        if (entity.Parent == ironMatch.MatchData.AnimationEntities.WildlingDeck)
                        {
                            PresentOverlord po = Finder.FindOrThrow<PresentOverlord>();

                            var present = po.PresentWildlingCard(entity, true);

                            // PresentWildlingCard can return null, in which case only a warning is
                            // logged and the children still run.
                            if (present != null)
                            {
                                while (present.MoveNext())
                                {
                                    yield return present.Current;
                                }
                            }
                            else
                            {
                                Debug.LogWarning("No Present found for parent " + entity.Parent?.EntityName);
                            }
                        }
                    }
                }
            }

            // The children run after the presentation has finished yielding.
            for (int i = 0; i < sequence.Count; i++)
            {
                var childIter = sequence[i];

                while (childIter.MoveNext())
                {
                    yield return childIter.Current;
                }
            }
        }
    }
}
