/*
 * Forwards an achievements-completed message on the local client only. Execute compares the local
 * player's owning ID with the message's account ID, and only when they match does it pass the
 * completed achievements to a separate command run through CommandUtil.
 */
namespace iron.match.commands
{
    using System.Collections;
    using System.Linq;

    using Canis.utils.ids;

    using solnerex.core.commands;
    using solnerex.core.match.commands;

    using IronCanis.networking.messages.effect;

    using iron.achievements;

    using Finder = solnerex.core.Finder;

    public class AchievementCompletedEffectCommand : IronMatchCommand
    {
        private int achievementID;

        private AchievementsCompletedEffect achievementCompletedEffectMessage;

        public override bool Blocking => true;

        [MessageCommandConstructor(IsOverride = true)]
        public AchievementCompletedEffectCommand(AchievementsCompletedEffect achievementCompletedEffect)
        {
            this.achievementCompletedEffectMessage = achievementCompletedEffect;
        }

        protected override IEnumerator execute()
        {
            // Both IDs are cast to TypedID before comparing. A message for any other account ends
            // the command at once, so only the account it names runs the achievement command.
            if ((TypedID)Finder.FindOrThrow<IronBaseMatch>().GetLocalPlayerEntity().OwningPlayerID
                != (TypedID)this.achievementCompletedEffectMessage.accountID)
            {
                yield break;
            }

            CommandUtil.Execute(new SendAchievementCompleteCommand(this.achievementCompletedEffectMessage.completedAchievements.ToArray()));
            yield break;
        }
    }
}
