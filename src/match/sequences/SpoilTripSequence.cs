/*
 * Shows the spoils-trip return message, built from two localized system_text strings for the title
 * and the body, then runs the child commands in order without waiting on the presentation.
 */
using System.Collections;
using System.Collections.Generic;
using solnerex.core;
using solnerex.core.commands;
using solnerex.core.match;
using Canis.utils.ids;
using solnerex.tools.idd.translation;
using iron.match.animation;
using IronCanis.data;
using IronCanis.data.attributes;
using IronCanis.messages.english;


namespace iron.match.sequences
{
    public class SpoilTripSequence : IronSequenceCommand
    {
        public SpoilTripSequence(SequenceID id, string name, IList<Command> sequence) : base(id, name, sequence) { }
        [SequenceCommandConstructor("SpoilsCard")]
        public static SpoilTripSequence Constructor(SequenceID id, string name, IList<Command> sequence)
        {
            return new SpoilTripSequence(id, name, sequence);
        }
        protected override IEnumerator executeSequence()
        {
            // ShowReturn is called without yielding, so the children start in the same step.
            Finder.FindOrThrow<SpoilTripPresentation>().ShowReturn(SLang.Localize(new LKey("system_text", "spoil.trip.backtohouse")),
                                                                   SLang.Localize(new LKey("system_text", "spoil.trip.backtohousetext.1")));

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
