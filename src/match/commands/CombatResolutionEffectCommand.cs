/*
 * Blocking command that hands the resolution message to the combat presentation and relays every
 * value its enumerator yields. The queue therefore waits until the combat resolution presentation
 * has run to completion.
 */
using System.Collections;
using solnerex.core;
using solnerex.core.match.commands;
using iron.match.animation;
using IronCanis.networking.messages.effect;

namespace iron.match.commands
{
    public class CombatResolutionEffectCommand : IronMatchCommand
    {
        private readonly CombatResolutionEffect message;
        
		[MessageCommandConstructor(IsOverride = true)]
        public CombatResolutionEffectCommand(CombatResolutionEffect message) {
            this.message = message;
        }

		public override bool Blocking => true;

        protected override IEnumerator execute() 
        {
            var combatPresentation = Finder.FindOrThrow<CombatPresentation>();

            var resolutionEnumerator = combatPresentation.HandleCombatResolution(message);
			while (resolutionEnumerator.MoveNext()) {
				yield return resolutionEnumerator.Current;
			}
        }
    }
}
