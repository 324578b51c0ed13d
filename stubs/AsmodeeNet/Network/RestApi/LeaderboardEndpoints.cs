// Stand-in for the publisher SDK (AsmodeeNet REST API): a game's leaderboard and one user's place on it, answered
// from the in-process RestServer; the best score ranks first.
using System;
using System.Collections.Generic;
using System.Linq;
using AsmodeeNet.Foundation;
using AsmodeeNet.Utils;

namespace AsmodeeNet.Network.RestApi
{
    public enum Period
    {
        all_time,
        WEEKLY
    }

    public class GameLeaderboardGetLeaderboardForGameData
    {
        public class Player
        {
            public int Id;
            public int Rank;
            public string Name;
            public int Score;
        }
    }

    public class UserLeaderboardData
    {
        public int Rank;
        public int Score;

        public class Builder : Builder<UserLeaderboardData>
        {
            private int score;

            public Builder Score(int value)
            {
                score = value;
                return this;
            }

            public override Either<UserLeaderboardData, BuilderErrors[]> Build()
            {
                return new Either<UserLeaderboardData, BuilderErrors[]>(new UserLeaderboardData { Score = score });
            }
        }
    }

    public class GameLeaderboardGetLeaderboardForGameEndpoint
    {
        /// <summary>
        /// The page the SDK asks for when none is given.
        /// </summary>
        private const int DefaultLimit = 20;

        private readonly string key;

        public GameLeaderboardGetLeaderboardForGameEndpoint(string game, string leaderboard, Period period)
        {
            key = Key(game, leaderboard, period);
        }

        // A leaderboard's key in RestServer.Leaderboards.
        internal static string Key(string game, string leaderboard, Period period) => game + "/" + leaderboard + "/" + period;

        internal static List<KeyValuePair<int, int>> Ranking(string key) =>
            CoreApplication.Instance.RestServer.Leaderboards.TryGetValue(key, out var scores)
                ? scores.OrderByDescending(score => score.Value).ToList()
                : new List<KeyValuePair<int, int>>();

        /// <summary>
        /// The callback runs before Execute returns, using in-process scores, unlike the SDK, which
        /// calls back after its web request is answered.
        /// </summary>
        public void Execute(Action<PaginatedResult<GameLeaderboardGetLeaderboardForGameData.Player>, WebError> onCompletion)
        {
            RestServer server = CoreApplication.Instance.RestServer;
            var players = Ranking(key).Select((score, index) => new GameLeaderboardGetLeaderboardForGameData.Player
            {
                Id = score.Key,
                Rank = index + 1,
                Name = server.AccountById(score.Key)?.LoginName,
                Score = score.Value
            });
            onCompletion(new PaginatedResult<GameLeaderboardGetLeaderboardForGameData.Player>(players, 0, DefaultLimit), null);
        }
    }

    public class UserLeaderboardGetRankScoreEndpoint
    {
        private readonly int userId;
        private readonly string key;

        public UserLeaderboardGetRankScoreEndpoint(int userId, string game, string leaderboard, Period period)
        {
            this.userId = userId;
            key = GameLeaderboardGetLeaderboardForGameEndpoint.Key(game, leaderboard, period);
        }

        /// <summary>
        /// A user with no score on the board is not found.
        /// </summary>
        public void Execute(Action<UserLeaderboardData, WebError> onCompletion)
        {
            // Here too the answer comes before Execute returns, not after a network round trip as
            // in the SDK.
            var ranking = GameLeaderboardGetLeaderboardForGameEndpoint.Ranking(key);
            int index = ranking.FindIndex(score => score.Key == userId);
            if (index < 0)
            {
                onCompletion(null, new WebError(404, "no score"));
                return;
            }
            onCompletion(new UserLeaderboardData { Rank = index + 1, Score = ranking[index].Value }, null);
        }
    }
}
