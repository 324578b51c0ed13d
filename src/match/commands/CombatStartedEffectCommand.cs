/*
 * Blocking command that runs the combat-started presentation to completion and then breaks any
 * alliance between the two combatants. The combat info is read from the playmat only after the
 * presentation has finished.
 */
using System.Collections;
using System.Collections.Generic;
using solnerex.core;
using solnerex.core.match.commands;
using iron.chat;
using iron.match.animation;
using IronCanis.match;
using IronCanis.networking.messages.effect;

namespace iron.match.commands
{
    public class CombatStartedEffectCommand : IronMatchCommand
    {
        private readonly CombatStartedEffect message;

        [MessageCommandConstructor(IsOverride = true)]
        public CombatStartedEffectCommand(CombatStartedEffect message) {
            this.message = message;
        }
		
		public override bool Blocking => true;

        protected override IEnumerator execute() {
			var combatPresentation = Finder.FindOrThrow<CombatPresentation>();

            var combatStartedEnumerator = combatPresentation.HandleCombatStarted();
			while (combatStartedEnumerator.MoveNext()) {
				yield return combatStartedEnumerator.Current;
			}
			
			//Handle breaking any alliance pacts based on the combat type that started
			var combatInfo = Finder.FindOrThrow<IronBaseMatch>().MatchData.AnimationEntities.Playmat
                .GetAttribute(IronCanis.data.attributes.IronAttributes.CombatInfo).Value;
			
			// Attacking an ally breaks the alliance. If attacker and defender share an Alliance
			// pact, a single pact-broken message is sent with the attacker passed first. A pact of
			// any other type is left untouched here.
			if (AllianceMessenger.IsInPact(combatInfo.Attacker, combatInfo.Defender, AllianceMessenger.PactType.Alliance)) {
               AllianceMessenger.SendPactBroken(combatInfo.Attacker, combatInfo.Defender, AllianceMessenger.PactType.Alliance);
            }
        }
    }
}
