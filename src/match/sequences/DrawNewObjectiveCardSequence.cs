/*
 * Plays the child commands in order, then shows the newly drawn objective card through
 * ObjectivePresentNewCard and waits until its animation ends.
 */
using System.Collections;
using System.Collections.Generic;
using solnerex.core;
using solnerex.core.commands;
using solnerex.core.match.commands;
using solnerex.core.match.sequence.commands;
using Canis.utils.ids;
using iron.match.animation;
using iron.match.commands;

namespace iron.match.sequences
{
    public class DrawNewObjectiveCardSequence : IronSequenceCommand
    {
        [SequenceCommandConstructor("DrawNewObjectiveCard")]
        public DrawNewObjectiveCardSequence(SequenceID id, string name, IList<Command> sequence)
            : base(id, name, sequence) { }

        protected override IEnumerator executeSequence()
        {
            // Holds the entity of the last EntityMovedCommand seen, so with several moves only the
            // final one is shown; it stays null if there is none.
            EntityID cardID = null;

            for (int i = 0; i < sequence.Count; i++)
            {
                var seq = sequence[i];
                if (seq is EntityMovedCommand moveCommand)
                {
                    cardID = moveCommand.Message.EntityID;
                }

                var command = seq;
                while (command.MoveNext())
                {
                    // Passes on the child's yielded value so its waits and nested routines are
                    // honoured.
                    yield return command.Current;
                }
            }

            var presentNewCard = Finder.FindOrThrow<ObjectivePresentNewCard>();
            presentNewCard.Show(cardID);

            // Polled once per frame; the sequence completes only after Animating turns false.
            while (presentNewCard.Animating)
            {
                yield return null;
            }

        }

        public override bool Blocking => true;
    }
}
