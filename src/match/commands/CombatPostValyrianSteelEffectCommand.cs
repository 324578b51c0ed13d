/*
 * Blocking command that plays the Valyrian steel blade step of combat. It steps the combat
 * presentation's enumerator and yields each value, so the queue holds back any later
 * blocking-gated commands until that presentation ends.
 */
using System.Collections;
using solnerex.core;
using solnerex.core.match.commands;
using iron.match.animation;
using IronCanis.networking.messages.effect;

namespace iron.match.commands
{
    public class CombatPostValyrianSteelEffectCommand : IronMatchCommand
    {
        private readonly CombatPostValyrianSteelEffect message;
        
        [MessageCommandConstructor(IsOverride = true)]
        public CombatPostValyrianSteelEffectCommand(CombatPostValyrianSteelEffect message) {
            this.message = message;
        }

        public override bool Blocking => true;

        protected override IEnumerator execute() {
            var combatPresentation = Finder.FindOrThrow<CombatPresentation>();

            var resolutionEnumerator = combatPresentation.HandleValyrianSteelBlade();
			while (resolutionEnumerator.MoveNext()) {
				yield return resolutionEnumerator.Current;
			}
        }
    }
}
