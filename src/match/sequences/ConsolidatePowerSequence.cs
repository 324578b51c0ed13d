/*
 * Runs a list of commands one after another, then plays a power change effect at the location held
 * in the sequence's entity ID attribute. Each command is stepped until it finishes, and every
 * value it yields is passed on, before the next command starts. The effect command is stepped the
 * same way at the end.
 */
using System.Collections;
using System.Collections.Generic;
using Canis.utils.ids;
using solnerex.core.commands;
using solnerex.core.match.commands;
using iron.match.commands;
using IronCanis.data.attributes;
using UnityEngine;

namespace iron.match.sequences
{
    public class ConsolidatePowerSequence : IronSequenceCommand
    {
        public override bool Blocking => true;

        [SequenceCommandConstructor("ConsolidatePowerSequence")]
        public ConsolidatePowerSequence(SequenceID id, string name, IList<Command> sequence) : base(id, name, sequence)
        {
        }

        protected override IEnumerator executeSequence()
        {
            // Execute each command in order
            for (int i = 0; i < sequence.Count; i++)
            {
                Command seq = sequence[i];

                // Stepping by hand keeps the commands in strict order; a command that never
                // finishes stops the rest of the sequence, including the effect.
                while (seq.MoveNext())
                {
                    yield return seq.Current;
                }
            }

            // When the attribute is missing or has no value, EntityID.Empty is used as the
            // location.
            EntityID locationID = GetAttribute(IronAttributes.EntityIDAttribute)?.Value ?? EntityID.Empty;
            PlayPowerChangeFXCommand playPowerFx = new PlayPowerChangeFXCommand(locationID, true);

            while (playPowerFx.MoveNext())
            {
                yield return playPowerFx.Current;
            }
        }
    }
}
