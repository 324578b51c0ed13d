/*
 * Runs all child commands while noting whether any EntityMovedCommand sends an entity to a Port.
 * It then plays a power-change FX for the entity named by the EntityIDAttribute, with
 * powerIncreased false and that port flag passed as leftPowerInArea.
 */
using System.Collections;
using System.Collections.Generic;
using solnerex.core;
using solnerex.core.commands;
using Canis.utils.ids;
using iron.match.commands;
using IronCanis.data;

namespace iron.match.sequences
{
    public class RaidPowerSequence : IronSequenceCommand
    {
        [SequenceCommandConstructor("RaidPowerSequence")]
        public RaidPowerSequence(SequenceID id, string name, IList<Command> sequence) : base(id, name, sequence) { }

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
            bool leftPowerInArea = false;

            foreach (var seq in sequence)
            {
                var possibleMoveMessageCommand = seq as EntityMovedCommand;
                if (possibleMoveMessageCommand != null)
                {
                    // The destination is checked before the child runs, and once a port
                    // destination has been seen the flag stays true for the rest of the loop.
                    var area = ironMatch.MatchData.AnimationEntities[possibleMoveMessageCommand.Message.DestinationID];
                    if (!leftPowerInArea && area.GetAttribute(IronCanis.data.attributes.IronAttributes.IronType).Value == IronTypes.Port)
                    {
                        leftPowerInArea = true;
                    }
                }

                while (seq.MoveNext())
                {
                    yield return seq.Current;
                }
            }

            // A missing entity ID falls back to EntityID.Empty.
            var entityID = GetAttribute(IronCanis.data.attributes.IronAttributes.EntityIDAttribute).Value ?? EntityID.Empty;
            var playPowerFx = new PlayPowerChangeFXCommand(entityID, false, leftPowerInArea);

            while (playPowerFx.MoveNext())
            {
                yield return playPowerFx.Current;
            }
        }
    }
}
