// Stand-in for the publisher SDK (AsmodeeNet REST API): the user award endpoints, answered from the in-process RestServer.
using System;
using System.Linq;
using AsmodeeNet.Foundation;

namespace AsmodeeNet.Network.RestApi
{
    public class AwardData
    {
        public readonly int Id;

        public AwardData(int id)
        {
            Id = id;
        }
    }

    public class UserAwardAddEndpoint
    {
        private readonly AwardData[] awards;
        private readonly OAuthGate gate;

        public UserAwardAddEndpoint(AwardData[] awards, OAuthGate gate)
        {
            this.awards = awards;
            this.gate = gate;
        }

        /// <summary>
        /// Grants the awards to the signed-in user; an award no game has set up is not found.
        /// </summary>
        public void Execute(Action<WebError> onCompletion)
        {
            // onCompletion runs here, before Execute returns, with the answer taken from the
            // in-process RestServer; the SDK instead sends a web request and calls back only once
            // the server has answered.
            RestServer server = CoreApplication.Instance.RestServer;
            WebError error = RestServer.CheckSignedIn(gate);
            if (error == null && awards.Any(award => !server.Achievements.Values.Any(list => list.Any(a => a.Id == award.Id))))
            {
                error = new WebError(404, "award not found");
            }
            if (error == null)
            {
                var granted = server.UserAwards(gate.UserDetails.UserId);
                granted.AddRange(awards.Select(a => a.Id).Where(id => !granted.Contains(id)));
            }
            onCompletion(error);
        }
    }

    public class UserAwardGetListEndpoint
    {
        private readonly string game;
        private readonly AchievementType type;
        private readonly int userId;
        private readonly int offset;
        private readonly int limit;
        private readonly OAuthGate gate;

        /// <summary>
        /// A user id of 0 asks for the signed-in user's awards.
        /// </summary>
        public UserAwardGetListEndpoint(string game, string type, int userId, int offset, int limit, OAuthGate gate)
        {
            this.game = game;
            this.type = Enum.Parse<AchievementType>(type, true);
            this.userId = userId;
            this.offset = offset;
            this.limit = limit;
            this.gate = gate;
        }

        public void Execute(Action<PaginatedResult<AwardData>, WebError> onCompletion)
        {
            WebError error = RestServer.CheckSignedIn(gate);
            if (error != null)
            {
                onCompletion(null, error);
                return;
            }
            RestServer server = CoreApplication.Instance.RestServer;
            var ids = server.GameAchievements(game, type).Select(a => a.Id);
            var awards = server.UserAwards(userId == 0 ? gate.UserDetails.UserId : userId).Where(ids.Contains).Select(id => new AwardData(id));
            onCompletion(new PaginatedResult<AwardData>(awards, offset, limit), null);
        }
    }
}
