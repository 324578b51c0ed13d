/*
 * Runs the combat presentation's initiation step, forwarding every value its enumerator yields so
 * this blocking command lasts until that step ends.
 */
namespace iron.match.commands
{
    using System.Collections;

    using solnerex.core.match.commands;

    using IronCanis.networking.messages.effect;

    using iron.match.animation;

    using Finder = solnerex.core.Finder;

    public class CombatInitiatedEffectCommand : IronMatchCommand
    {
        private readonly CombatInitiatedEffect message;

        public override bool Blocking => true;

        [MessageCommandConstructor(IsOverride = true)]
        public CombatInitiatedEffectCommand(CombatInitiatedEffect message)
        {
            this.message = message;
        }

        protected override IEnumerator execute()
        {
            // Unlike the dismiss and post-cards commands, no combatActive check is made here, so
            // the initiation step always runs.
            var combatPresentation = Finder.FindOrThrow<CombatPresentation>();
            var initiatedEnumerator = combatPresentation.HandleCombatInitiated();

            while (initiatedEnumerator.MoveNext())
            {
                yield return initiatedEnumerator.Current;
            }
        }
    }
}
