/*
 * Watches the entity's game-over attribute and, once it reads true, tells AllianceMessenger to
 * mark the alliance achievements completed; a null value counts as false.
 */
using Canis.attributes;
using solnerex.core.match;
using solnerex.core.subscription;
using IronCanis.data.attributes;

namespace iron.chat {
    public sealed class AllianceAchievements: VersionedSubscriber<EntityComponent> {
        private ReadOnlyAttribute<bool?> gameOverAttr;

        protected override void modelChanged() {
            base.modelChanged();

            // Stays null until modelChanged runs, so dirtyUpdate and version need it to have run
            // first.
            gameOverAttr = model.GetAttribute(IronAttributes.GameOver);
        }

        protected override void dirtyUpdate() {
            var gameOver = gameOverAttr.Value;

            if(gameOver ?? false) {
                AllianceMessenger.SetCompletedAchievements();
            }
        }

        protected override ulong version => gameOverAttr.Version;
    }
}
