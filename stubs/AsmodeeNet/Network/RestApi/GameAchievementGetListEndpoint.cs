// Stand-in for the publisher SDK (AsmodeeNet REST API): the list of a game's achievements, answered from the in-process RestServer.
using System;

namespace AsmodeeNet.Network.RestApi
{
    public enum AchievementType
    {
        Normal
    }

    public class AchievementText
    {
        public string Lang;
        public string Name;
        public string Description;
    }

    public class GameAchievementGetData
    {
        public int Id;
        public AchievementType Type;
        public bool Secret;
        public AchievementText[] Texts;
    }

    public class GameAchievementGetListEndpoint
    {
        private readonly string game;
        private readonly AchievementType type;
        private readonly int offset;
        private readonly int limit;
        private readonly OAuthGate gate;

        public GameAchievementGetListEndpoint(string game, AchievementType type, int offset, int limit, OAuthGate gate)
        {
            this.game = game;
            this.type = type;
            this.offset = offset;
            this.limit = limit;
            this.gate = gate;
        }

        /// <summary>
        /// The callback runs before Execute returns and no web request is made, unlike the SDK,
        /// which calls back once the server replies.
        /// </summary>
        public void Execute(Action<PaginatedResult<GameAchievementGetData>, WebError> onCompletion)
        {
            WebError error = RestServer.CheckSignedIn(gate);
            onCompletion(error == null ? new PaginatedResult<GameAchievementGetData>(Foundation.CoreApplication.Instance.RestServer.GameAchievements(game, type), offset, limit) : null, error);
        }
    }
}
