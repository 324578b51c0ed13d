/*
 * Adds the points for the local player's finishing place to their weekly leaderboard score. The
 * command reads the stored weekly score, adds the points for the local player's index in the
 * results list, and writes the sum back. The read callback sets a flag on every path, and the
 * coroutine polls that flag, so it ends once the callback has run.
 */
using System.Collections;
using System.Collections.Generic;
using AsmodeeNet.Foundation;
using AsmodeeNet.Network.RestApi;
using AsmodeeNet.Utils;
using Canis.entities;
using Canis.utils.ids;
using solnerex.core;
using solnerex.core.commands;
using IronCanis.match;
using IronCanis.networking.messages;
using iron.asmodee.leaderboards;

namespace iron.match.commands
{
    public class PublishLeaderboardScore : IronMatchCommand
    {

        private readonly List<PlayerResults> playerResults;
        /// <summary>
        /// Points by finishing place, where place is the index into the results list: first gets 20
        /// and sixth gets 1.
        /// </summary>
        private readonly Dictionary<int, int> placeToScoreMap = new Dictionary<int, int>
        {
            {0, 20},
            {1, 10},
            {2, 5},
            {3, 3},
            {4, 2},
            {5, 1}
        };

        public PublishLeaderboardScore(List<PlayerResults> results)
        {
            playerResults = results;
        }

        protected override IEnumerator execute()
        {

            // Without signed-in user details there is no user id to read the leaderboard with, so
            // nothing is sent.
            if (CoreApplication.Instance.OAuthGate.UserDetails == null)
            {
                yield break;
            }

            var userId = CoreApplication.Instance.OAuthGate.UserDetails.UserId;
            var localPlayerId = Finder.FindOrThrow<IronBaseMatch>().GetLocalPlayerEntity().OwningPlayerID;
            var place = 0;
            // Place is the local player's position in the results list, so the list order is taken
            // as the finishing order.
            for (var i = 0; i < playerResults.Count; i++)
            {
                if (playerResults[i].accountID == localPlayerId)
                {
                    place = i;
                    break;
                }
            }

            var getScoreEndpoint = new UserLeaderboardGetRankScoreEndpoint(userId, LeaderboardInfo.Game, LeaderboardInfo.Name, Period.WEEKLY);
            var scorePublished = false;
            getScoreEndpoint.Execute((data, error) =>
            {

                int score;
                if (error == null && data != null)
                {
                    // For example, a stored weekly score of 35 and second place (index 1) give 35
                    // + 10 = 45.
                    score = data.Score + placeToScoreMap[place];
                }
                else if (error == null || error.Status == 404)
                {
                    // With no stored score yet (the read answers not found), this match's points
                    // are the weekly score.
                    score = placeToScoreMap[place];
                }
                else
                {
                    // When the current score cannot be read, nothing is sent, so the stored weekly
                    // score is kept.
                    scorePublished = true;
                    return;
                }

                Either<UserLeaderboardData, Builder<UserLeaderboardData>.BuilderErrors[]> parameters = new UserLeaderboardData.Builder().Score(score).Build();
                var publicScoreEndpoint = new UserLeaderboardPublicScoreForOnePeriodEndpoint(LeaderboardInfo.Game, LeaderboardInfo.Name, Period.WEEKLY, parameters.Value);
                publicScoreEndpoint.Execute();
                // The write is started without waiting for its answer; only the read callback
                // decides when the coroutine ends.
                scorePublished = true;

            });

            while (!scorePublished)
            {
                yield return null;
            }
        }

        public override bool Blocking
        {
            get { return false; }
        }
    }

}
