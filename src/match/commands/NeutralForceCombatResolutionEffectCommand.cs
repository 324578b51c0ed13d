using System.Collections;
using solnerex.core;
using solnerex.core.match.commands;
using IronCanis.networking.messages.effect;
using iron.match.animation;

namespace iron.match.commands {
	/// <summary>
	/// Neutral force combat resolution effect command
	/// Command used to play the animation while playing the combat sequence.
	/// </summary>
	public class NeutralForceCombatResolutionEffectCommand : IronMatchCommand {
		private readonly NeutralForceCombatResolutionEffect message;

		public override bool Blocking => true;

		[MessageCommandConstructor(IsOverride = true)]
		public NeutralForceCombatResolutionEffectCommand(NeutralForceCombatResolutionEffect message) {
			this.message = message;
		}

		/// <summary>
		/// Hands the attacker-wins flag to the combat presentation and forwards its frames, so this
		/// blocking command ends when the animation ends.
		/// </summary>
		protected override IEnumerator execute() {
			var combatPresentation = Finder.FindOrThrow<iron.match.animation.CombatPresentation>();
			var combatResolution = combatPresentation.HandleNeutralForceCombatResolution(message.attackerWins);
			while (combatResolution.MoveNext()) {
				yield return combatResolution.Current;
			}
		}
	}
}
