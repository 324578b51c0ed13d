/*
 * Fills the reaction presenter from the first SequenceReactionPresentation child, animates it in,
 * and then runs every child. The constructor captures that child. An empty child list only logs a
 * warning and leaves it null; no reactions are then added, but the presenter still animates in.
 * When the active player is the local player, the local player's own reaction definitions are
 * added as attacker reactions if the attacking condition holds. Every reaction whose parent is not
 * the local player is added as an enemy reaction, together with a flag saying whether any attacker
 * reaction was added.
 */
using System.Collections;
using System.Collections.Generic;
using solnerex.core;
using solnerex.core.commands;
using solnerex.core.match;
using solnerex.core.match.commands;
using Canis.utils.ids;
using IronCanis.data;
using IronCanis.data.attributes;
using IronCanis.messages.match.commands;
using iron.match.animation;
using UnityEngine;

namespace iron.match.sequences
{
    public class ShowReactionSequence : IronSequenceCommand
    {
        /// <summary>
        /// Null when no child is a SequenceReactionPresentation.
        /// </summary>
        SequenceReactionPresentation sequenceReactionPresentation;

        public ShowReactionSequence(SequenceID id, string name, IList<Command> sequence) : base(id, name, sequence)
        {
            if (sequence.Count > 0)
            {
                foreach (var command in sequence)
                {
                    var reactionPresentation = command as SequenceReactionPresentation;

                    if (reactionPresentation != null)
                    {
                        sequenceReactionPresentation = reactionPresentation;
                        // Only the first presentation child is kept.
                        break;
                    }
                }
            }
            else
            {
                Debug.LogWarning("Empty Sequence detected - " + this.GetType().Name);
            }
        }

        [SequenceCommandConstructor("ShowReactions")]
        public static ShowReactionSequence Constructor(SequenceID id, string name, IList<Command> sequence)
        {
            return new ShowReactionSequence(id, name, sequence);
        }

        protected override IEnumerator executeSequence()
        {
            var ironMatch = Finder.FindOrThrow<IronBaseMatch>();
            var localPlayerEntity = ironMatch.GetLocalPlayerEntity();
            // The active player comes from this sequence's attribute and is resolved through the
            // animation entities, so it can be compared by reference with the local player entity.
            var activePlayerId = GetAttribute(IronAttributes.AttributeActivePlayerId).Value;
            var activePlayer = ironMatch.MatchData.AnimationEntities[activePlayerId];

            iron.match.IronPlayerData iPlayerData = ironMatch.GetPlayerDataForEntity( localPlayerEntity.ID );

            var presentation = Finder.FindOrThrow<SequenceReactionPresenter>();

            if (sequenceReactionPresentation != null)
            {
                // Stays false unless at least one attacker reaction is added, and is passed to
                // every enemy reaction call.
                bool showEnemyReactions = false;

                if (activePlayer == localPlayerEntity)
                {
                    for(int i=0; i<sequenceReactionPresentation.AvailableReactionIDs.Count; ++i)
                    {
                        var reactionID = sequenceReactionPresentation.AvailableReactionIDs[i];
                        var reactionDef = ironMatch.GetEntityByID( reactionID );
                        var attackerPlayer = ironMatch.MatchData.AnimationEntities.Parent( reactionDef );
                        
                        // Only reactions listed in the local player's reactionDefIDs qualify.
                        if (iPlayerData.reactionDefIDs.Contains( reactionDef.ID ))
                        {
                            // Qualifies when the attacking ID is the active player, or when no
                            // attacker is set and the reaction's parent is the local player.
                            // Example: with Attacking empty and the reaction owned by an opponent,
                            // nothing is added here.
                            if (sequenceReactionPresentation.Attacking == activePlayer.ID
                                || ( sequenceReactionPresentation.Attacking == EntityID.Empty && attackerPlayer == localPlayerEntity ))
                            {
                                presentation.TryAddAttackerReaction( attackerPlayer, reactionDef );
                                showEnemyReactions = true;
                            }
                        }
                    }
                }
                
                // Runs whoever is active, and leaves out reactions whose parent is the local
                // player.
                for(int i=0; i<sequenceReactionPresentation.AvailableReactionIDs.Count; ++i)
                {
                    var reactionID = sequenceReactionPresentation.AvailableReactionIDs[i];
                    var reactionDef = ironMatch.GetEntityByID( reactionID );
                    
                    var attackerPlayer = ironMatch.MatchData.AnimationEntities.Parent( reactionDef );
                    if( attackerPlayer != localPlayerEntity )
                    {
                        presentation.TryAddEnemyReaction( attackerPlayer, reactionDef, showEnemyReactions );
                    }
                }
            }

            // Called even when no presentation child was found.
            presentation.AnimateIn();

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
