/*
 * Animates the removal of order tokens destroyed by a raid, then runs a pact check. Walking the
 * children in order, each EntityMovedCommand first finds the order's parent in the animation
 * entities and resolves its board index to an area or port transform. It then triggers the token's
 * raid-removal animation and waits for it to end, and only after that is the child run.
 * Afterwards, if the local player started the raid and was in an alliance pact with the defender,
 * a pact-broken message is sent.
 */
using System.Collections;
using System.Collections.Generic;
using solnerex.core;
using solnerex.core.commands;
using solnerex.core.match;
using Canis.utils.ids;
using IronCanis.data;
using iron.match.animation;
using IronCanis.data.attributes;
using solnerex.core.data.composition;
using iron.match.commands;
using iron.match.entities;
using iron.match.renderers.area;
using iron.match.selection;
using ironSelection = iron.match.selection.Selection;
using iron.match.selection.token;
using IronCanis.messages.match.user;
using IronSubscription = solnerex.core.match.subscriptions.Subscription;

namespace iron.match.sequences
{
    public class RaidOrderDestroyedSequence : IronSequenceCommand
    {
        [SequenceCommandConstructor("RaidOrderDestroyed")]
        public RaidOrderDestroyedSequence(SequenceID id, string name, IList<Command> sequence) : base(id, name, sequence) { }

        public override bool Blocking
        {
            get 
            {
                return true;
            }
        }
        
        protected override IEnumerator executeSequence()
        {
            var ironMatch = Finder.FindOrThrow<IronBaseMatch>();
            var ironEntities = ironMatch.MatchData.AnimationEntities;
            var areaEntities = Finder.FindOrThrow<AreaEntities>();

            for (int i = 0; i < sequence.Count; i++)
            {
                var possibleMoveMessageCommand = sequence[i] as EntityMovedCommand;
                if (possibleMoveMessageCommand != null)
                {
                    var entityID = possibleMoveMessageCommand.Message.EntityID;
                    // Read before this child is stepped, so Parent reflects the entity's parent
                    // from before that command runs.
                    var movedOrderEntity = ironEntities[entityID];
                    // A parent without an Index yields IronNodeIndex.Empty.
                    var prevParentIndex = movedOrderEntity.Parent.GetAttribute( IronAttributes.Index ).Value ?? IronNodeIndex.Empty;

                    bool isPortNodeIndex = false;
                    // When the parent has no index but is an Area, the order is treated as on a
                    // port: the index comes from the grandparent and the port transform is used
                    // instead of the area transform.
                    if( prevParentIndex == IronNodeIndex.Empty && movedOrderEntity.Parent.GetAttribute( IronAttributes.IronType ).Value == IronTypes.Area )
                    {
                        prevParentIndex = movedOrderEntity.Parent.Parent.GetAttribute( IronAttributes.Index ).Value ?? IronNodeIndex.Empty;
                        isPortNodeIndex = true;
                    }

                    AreaOrderTokenRenderer areaToken;
                    if( isPortNodeIndex )
                    {
                        areaToken = areaEntities.GetPortTransform( prevParentIndex ).GetComponentInChildren<AreaOrderTokenRenderer>();
                    }
                    else
                    {
                        areaToken = areaEntities.GetAreaTransform( prevParentIndex ).GetComponentInChildren<AreaOrderTokenRenderer>();
                    }

                    // Unity's implicit bool check skips the animation when no
                    // AreaOrderTokenRenderer exists under the transform.
                    if (areaToken)
                    {
                        areaToken.OrderRemovedViaRaid();
                        // One frame is yielded so that Animating is first polled a frame after the
                        // animation was triggered.
                        yield return null;
                        while (areaToken.Animating)
                        {
                            yield return null;
                        }
                    }
                }
                // Every child runs here, moved or not, after any token animation for it.
                var childIter = sequence[i];

                while (childIter.MoveNext())
                {
                    yield return childIter.Current;
                }
            }

            var localPlayer = ironMatch.GetLocalPlayerEntity().OwningPlayerID;
            var raidInitiator = GetAttribute(IronAttributes.InteractionPlayer1).Value;
            var raidDefender = GetAttribute(IronAttributes.InteractionPlayer2).Value;

            // The pact check runs only on the client whose player initiated the raid.
            if (raidInitiator == localPlayer)
            {
                if (iron.chat.AllianceMessenger.IsInPact(raidInitiator, raidDefender, iron.chat.AllianceMessenger.PactType.Alliance))
                {
                    iron.chat.AllianceMessenger.SendPactBroken(raidInitiator, raidDefender, iron.chat.AllianceMessenger.PactType.Alliance);
                }
            }
        }
    }
}
