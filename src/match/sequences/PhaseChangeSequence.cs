/*
 * Plays the child commands of a phase change, then holds the sequence for a fixed real-time pause
 * before it completes.
 */
using System.Collections;
using System.Collections.Generic;
using solnerex.core;
using solnerex.core.commands;
using solnerex.core.match.commands;
using solnerex.core.match.sequence.commands;
using IronCanis.data.attributes;
using Canis.attributes;
using Canis.utils.ids;
using iron.match.commands;
using UnityEngine;

namespace iron.match.sequences
{
    public class PhaseChangeSequence : IronSequenceCommand
    {
        public override bool Blocking => true;

        private readonly int Phase;

        [SequenceCommandConstructor("PhaseChange")]
        public PhaseChangeSequence(SequenceID id, string name, IList<Command> sequence)
            : base(id, name, sequence)
        {
            // The last AttributeModifiedCommand whose attribute name matches the Phase key sets
            // Phase; a null value, or no match at all, leaves it at 0.
            foreach (var seq in sequence)
            {
                if (seq is AttributeModifiedCommand attributeModifiedCommand)
                {
                    var phaseAttribute = attributeModifiedCommand.Attribute;

                    if (phaseAttribute.Name == IronAttributes.Phase.Key)
                    {
                        Phase = ((IAttribute<int?>) phaseAttribute).Value ?? 0;
                    }
                }
            }
        }

        protected override IEnumerator executeSequence()
        {
            foreach (var comm in sequence)
            {
                while (comm.MoveNext()) { yield return comm.Current; }
            }

            var isTutorial = Finder.FindOrThrow<IronBaseMatch>().IsTutorial;
            // Example: at unscaled time 10, a tutorial match waits until 12.5 and any other match
            // waits until 11.
            var delayUntil = Time.unscaledTime + (isTutorial ? 2.5f : 1f);

            // Unscaled time keeps the pause independent of Time.timeScale.
            while (Time.unscaledTime < delayUntil)
            {
                yield return null;
            }
        }
    }
}
