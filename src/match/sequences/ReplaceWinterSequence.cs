/*
 * Steps through the children in order. A child that modifies the first or second Westeros card
 * phase attribute is preceded by a 1.3 second wait and a WinterIsComingShuffle for slot 1 or 2.
 * After each child runs, the loop also waits until the Westeros cards stop animating in.
 */
using System.Collections;
using System.Collections.Generic;
using solnerex.core;
using solnerex.core.commands;
using IronCanis.data.attributes;
using iron.match.animation;
using iron.match.commands;
using UnityEngine;

namespace iron.match.sequences
{
    public class ReplaceWinterSequence : IronSequenceCommand
    {
        /// <summary>
        /// Seconds waited before each shuffle, accumulated from Time.deltaTime.
        /// </summary>
        private const float Delay = 1.3f;

        public override bool Blocking
        {
            get 
            {
                return true;
            }
        }

        [SequenceCommandConstructor("ReplaceWinter")]
        public ReplaceWinterSequence(Canis.utils.ids.SequenceID id, string name, IList<Command> sequence) : base(id, name, sequence) { }

        protected override IEnumerator executeSequence()
        {
            var winterOverlord = Finder.FindOrThrow<WesterosCards>();

            for (int i = 0; i < sequence.Count; i++)
            {
                // Slot 0 means the child is not a phase-one or phase-two card change, so it gets
                // no delay and no shuffle.
                var slot = 0;
                var attrMod = sequence[i] as AttributeModifiedCommand;
                if (attrMod != null)
                {
                    if (attrMod.Attribute.Name == IronAttributes.WesterosCardPhaseOne.Key)
                    {
                        slot = 1;
                    }
                    else if (attrMod.Attribute.Name == IronAttributes.WesterosCardPhaseTwo.Key)
                    {
                        slot = 2;
                    }
                }
                if (slot > 0)
                {
                    float counter = 0f;
                    // Accumulates frame time, so the wait ends on the first frame where the total
                    // reaches 1.3 seconds and may overshoot by up to one frame.
                    while (counter < Delay)
                    {
                        counter += Time.deltaTime;
                        yield return null;
                    }
                    winterOverlord.WinterIsComingShuffle(slot);
                }
                var seq = sequence[i];
                while (seq.MoveNext())
                {
                    yield return seq.Current;
                }
                // Applies after every child, not only after shuffled ones.
                while (winterOverlord.IsAnimatingIn)
                {
                    yield return null;
                }
            }
        }
    }
}
