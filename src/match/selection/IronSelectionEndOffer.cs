/*
 * Handles the server's selection-finished message by ending the current offer. It does so only
 * when the message's counter matches the counter on the offer's root, so a message meant for an
 * older offer leaves a newer one open.
 */
using solnerex.core;
using solnerex.core.commands;
using solnerex.core.match.selection;
using System.Collections;
using IronCanis.networking.messages.outgoing;
using solnerex.core.match.commands;

namespace iron.match.selection
{
    public class IronSelectionEndOffer : Command
    {
        readonly IronSelectionFinished message;

        [MessageCommandConstructor (IsOverride = true)]
        public IronSelectionEndOffer(IronSelectionFinished message)
        {
            this.message = message;
        }

        protected override IEnumerator execute()
        {
            var selectionProvider = Finder.FindOrThrow<SelectionProvider>();
            if (selectionProvider.CurrentOffer != null && message.Counter == selectionProvider.CurrentOffer.Root.Counter)
            {
                selectionProvider.EndOffer();
            }

            yield break;
        }
    }
}
