// Stand-in for the publisher SDK (AsmodeeNet REST API): the signed-in user's score on a game's leaderboard for a
// period, kept by the in-process RestServer in place of the one held.
using System.Collections.Generic;
using AsmodeeNet.Foundation;

namespace AsmodeeNet.Network.RestApi
{
    public class UserLeaderboardPublicScoreForOnePeriodEndpoint
    {
        private readonly string key;
        private readonly UserLeaderboardData data;

        public UserLeaderboardPublicScoreForOnePeriodEndpoint(string game, string leaderboard, Period period, UserLeaderboardData data)
        {
            key = GameLeaderboardGetLeaderboardForGameEndpoint.Key(game, leaderboard, period);
            this.data = data;
        }

        public void Execute()
        {
            var server = CoreApplication.Instance.RestServer;
            if (!server.Leaderboards.TryGetValue(key, out var scores))
            {
                server.Leaderboards[key] = scores = new Dictionary<int, int>();
            }
            scores[CoreApplication.Instance.OAuthGate.UserDetails.UserId] = data.Score;
        }
    }
}
