/*
 * Plays the combat presentation's step for chosen house cards, forwarding each value its
 * enumerator yields so the blocking command waits for that step before the next queued command
 * runs.
 */
namespace iron.match.commands
{
    using System.Collections;

    using solnerex.core.match.commands;

    using IronCanis.networking.messages.effect;

    using iron.match.animation;

    using Finder = solnerex.core.Finder;

    public class CombatPostCardsEffectCommand : IronMatchCommand
    {
        private readonly CombatPostCardsEffect message;

        [MessageCommandConstructor(IsOverride = true)]
        public CombatPostCardsEffectCommand(CombatPostCardsEffect message)
        {
            this.message = message;
        }

        public override bool Blocking => true;

        protected override IEnumerator execute()
        {
            var combatPresentation = Finder.FindOrThrow<CombatPresentation>();

            // When combat is not active the command ends at once and the house-card step never
            // starts.
            if (!combatPresentation.combatActive)
            {
                yield break;
            }

            var cardsEnumerator = combatPresentation.HandleHouseCardsSelected();

            while (cardsEnumerator.MoveNext())
            {
                yield return cardsEnumerator.Current;
            }
        }
    }
}
