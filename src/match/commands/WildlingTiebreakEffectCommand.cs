/*
 * Shows a wildling tiebreak, then waits for any click, tap or confirm key. It then runs the end of
 * the wildling attack resolution. The steps are blocking and run in that order.
 */
using System.Collections;
using solnerex.core;
using solnerex.core.match.commands;
using IronCanis.networking.messages.effect;
using iron.match.animation;

namespace iron.match.commands
{
    public class WildlingTiebreakEffectCommand : IronMatchCommand
    {
        private readonly WildlingTiebreakEffect message;

        [MessageCommandConstructor(IsOverride = true)]
        public WildlingTiebreakEffectCommand(WildlingTiebreakEffect message)
        {
            this.message = message;
        }

        public override bool Blocking => true;
        
        protected override IEnumerator execute()
        {
            Finder.FindOrThrow<PresentOverlord>().PresentTiebreak(message);
            // This wait runs without raycast checking, so a click on any UI element also
            // continues.
            WaitForAnyInput waitForAnyInput = new WaitForAnyInput();
            while (waitForAnyInput.MoveNext())
            {
                // WaitForAnyInput only ever yields null, so yielding null here waits the same
                // frames it does.
                yield return null;
            }

            // The resolution ends only after the player has dismissed the tiebreak.
            var resolution = Finder.FindOrThrow<PresentOverlord>().EndWildlingAttackResolution();
            while (resolution.MoveNext())
            {
                yield return resolution.Current;
            }
        }
    }
}
