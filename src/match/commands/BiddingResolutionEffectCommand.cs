/*
 * Shows a bid's result in the bid-on-track dialog, which is found through the object tagged
 * "SelectionDialogs", and then holds the command queue until the player gives any input. When that
 * lookup returns no dialog, the command ends at once.
 */
namespace iron.match.commands
{
    using System.Collections;

    using solnerex.core.match.commands;

    using IronCanis.networking.messages.effect;

    using iron.match.selection.dialog;
    using iron.util;

    using UnityEngine;

    using Finder = solnerex.core.Finder;

    public class BiddingResolutionEffectCommand : IronMatchCommand
    {
        private readonly BiddingResolutionEffect message;

        [MessageCommandConstructor(IsOverride = true)]
        public BiddingResolutionEffectCommand(BiddingResolutionEffect message)
        {
            this.message = message;
        }

        public override bool Blocking => true;

        protected override IEnumerator execute()
        {
            var bidOnTrackDialog = GameObject.FindGameObjectWithTag("SelectionDialogs")
                                             .GetComponent<SelectionDialogs>()
                                             .GetBidOnTrackDialog();

            if (bidOnTrackDialog != null)
            {
                bidOnTrackDialog.SetBidResults(this.message);
                var playerEntity = Finder.FindOrThrow<IronBaseMatch>().GetLocalPlayerEntity();

                // When a tiebreak will follow and the local player entity has a child named
                // "IronThroneToken", the wait for input is skipped and the command ends straight
                // after showing the results.
                if (this.message.willHaveTiebreak && playerEntity.GetChildByName("IronThroneToken") != null)
                {
                    yield break;
                }

                var anyInputEnumerator = new WaitForAnyInput(false);

                while (anyInputEnumerator.MoveNext())
                {
                    yield return null;
                }
            }
        }
    }
}
