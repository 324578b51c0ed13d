/*
 * Shows the localized stunt title, then runs the child commands. When the MustDrawCard attribute
 * is true, any EntityMovedCommand whose new owner is not the local player's entity is skipped
 * instead of run. Otherwise every child runs in order.
 */
using System.Collections;
using System.Collections.Generic;
using solnerex.core;
using solnerex.core.commands;
using solnerex.core.match;
using Canis.utils.ids;
using IronCanis.data;
using IronCanis.data.attributes;
using iron.match.animation;
using solnerex.core.match.commands;
using Logging;
using solnerex.tools.idd.translation;
using IronCanis.messages.english;

namespace iron.match.sequences
{
    public class StuntSequence : IronSequenceCommand
    {
        public StuntSequence(SequenceID id, string name, IList<Command> sequence) : base(id, name, sequence) { }
        [SequenceCommandConstructor("CheckStunt")]
        public static StuntSequence Constructor(SequenceID id, string name, IList<Command> sequence)
        {
            return new StuntSequence(id, name, sequence);
        }
        protected override IEnumerator executeSequence()
        {
            var stuntLabel = SLang.Localize(new LKey("system_text", "stunt.title"));
            Finder.FindOrThrow<StuntPresentation>().DisplayStuntMessage(stuntLabel);

            // Comparing with true treats a missing value as false, and every child then runs.
            if (GetAttribute(IronAttributes.MustDrawCard).Value == true)
            {
                var localPlayer = Finder.FindOrThrow<IronBaseMatch>().GetLocalPlayerEntity();

                for (int i = 0; i < sequence.Count; ++i)
                {
                    var childIter = sequence[i];

                    // If we aren't the one drawing this card, we should continue to skip that EntityMovedCommand
                    if(childIter is EntityMovedCommand && localPlayer.ID != ((EntityMovedCommand)childIter).Message.NewOwner)
                    {
                        // A skipped child is never stepped, so its command does not run on this
                        // client.
                        continue;
                    }

                    while (childIter.MoveNext())
                    {
                        yield return childIter.Current;
                    }
                }
            }
            else
            {
                for (int i = 0; i < sequence.Count; ++i)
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
}
