/*
 * Watches the on-turn attribute and rebuilds AllianceMessenger's messages each time it rises above
 * the last round seen. From the second such rise onward, online matches also clear stale actions
 * first.
 */
using Canis.attributes;
using solnerex.core;
using solnerex.core.match;
using solnerex.core.subscription;
using iron.match;

namespace iron.chat {
    public sealed class AllianceMessageRebuilder : VersionedSubscriber<EntityComponent> {
        private int lastRound;
        private ReadOnlyAttribute<int?> roundAttr;

        protected override void modelChanged() {
            base.modelChanged();

            roundAttr = model.GetAttribute(Canis.attributes.TCAttributes.OnTurn);
        }

        protected override void dirtyUpdate() {
            var round = roundAttr.Value;

            // A null round makes the lifted comparison false. For example, with lastRound 0 a
            // round of 1 only rebuilds, and a later round of 2 also clears stale actions when
            // online.
            if(round > lastRound && round.HasValue) {
                if(lastRound > 0) {
                    var match = Finder.FindOrThrow<IronBaseMatch>();

                    if(match.IsOnline) {
                        var asmodeeMatch = match.Match.AsmodeeMatch;
                        asmodeeMatch.ClearStaleActions();
                    }
                }

                lastRound = roundAttr.Value ?? 0;
                AllianceMessenger.Rebuild(true);
            }
        }

        /// <summary>
        /// A null roundAttr adds 0, so base.version is kept.
        /// </summary>
        protected override ulong version => base.version + (roundAttr?.Version ?? 0);
    }
}
