/*
 * Receives the result of a GOG Galaxy stats-and-achievements store call and sets the owning
 * command's statsStored flag, which ends that command's second wait loop.
 */
using Galaxy.Api;
using UnityEngine;

namespace iron.achievements
{
    public class GogStatsAndAchievementsStoreListener : IStatsAndAchievementsStoreListener
    {
        SendAchievementCompleteCommand Command;

        public GogStatsAndAchievementsStoreListener(SendAchievementCompleteCommand command)
        {
            Command = command;
        }

        public override void OnUserStatsAndAchievementsStoreSuccess()
        {
            Command.statsStored = true;
        }

        public override void OnUserStatsAndAchievementsStoreFailure(IStatsAndAchievementsStoreListener.FailureReason failureReason)
        {
            Debug.LogError(string.Format("[GoGstatsAndAchievementsStoreListener] failureReason: ${0}",failureReason));
            // Failure also sets the flag after logging, so the command's wait ends whether or not
            // the store succeeded.
            Command.statsStored = true;
        }
    }
}
