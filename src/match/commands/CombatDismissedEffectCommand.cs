/*
 * Passes a combat-dismiss message to the combat presentation and forwards each value its
 * enumerator yields, so this blocking command lasts as long as the presentation's handling.
 * Nothing happens when no combat is active.
 */
namespace iron.match.commands
{
    using System.Collections;

    using solnerex.core.match.commands;

    using IronCanis.networking.messages.effect;

    using iron.match.animation;

    using Finder = solnerex.core.Finder;

    public class CombatDismissedEffectCommand : IronMatchCommand
    {
        private readonly CombatDismissEffect message;

        [MessageCommandConstructor(IsOverride = true)]
        public CombatDismissedEffectCommand(CombatDismissEffect message)
        {
            this.message = message;
        }

        public override bool Blocking => true;

        protected override IEnumerator execute()
        {
            var combatPresentation = Finder.FindOrThrow<CombatPresentation>();

            if (!combatPresentation.combatActive)
            {
                yield break;
            }

            var resolutionEnumerator = combatPresentation.HandleCombatDismissed(this.message);

            // The inner enumerator is stepped here, one yield per step, so its Current values
            // reach whatever drives this command.
            while (resolutionEnumerator.MoveNext())
            {
                yield return resolutionEnumerator.Current;
            }
        }
    }
}
