/*
 * Blocking command that marks the match data as game over. It shows the winner's display name
 * followed by " wins!" in the remaining-actions UI and finishes in one step. The winner is found
 * by account, and the code reads its Name attribute directly.
 */
using System.Collections;
using solnerex.core;
using solnerex.core.data.composition;
using solnerex.core.match.commands;
using IronCanis.networking.messages.effect;

namespace iron.match.commands
{
    public class GameOverEffectCommand : IronMatchCommand
    {
        private readonly GameOverEffect gameOverEffect;

        public override bool Blocking => true;
        
        [MessageCommandConstructor(IsOverride = true)]
        public GameOverEffectCommand(GameOverEffect gameOverEffect) { this.gameOverEffect = gameOverEffect; }

        protected override IEnumerator execute() {
            var match = Finder.FindOrThrow<IronBaseMatch>();
            var winningPlayer = match.MatchData.AnimationEntities.GetPlayerByAccount(gameOverEffect.winner);
            match.MatchData.SetGameOver();
            var remainingActions = Finder.FindOrThrow<iron.match.ui.RemainingActions>();
            remainingActions.SetWinner(winningPlayer.GetAttribute(Canis.attributes.TCAttributes.Name).Value.DisplayText + " wins!");
            yield break;
        }
    }
}
