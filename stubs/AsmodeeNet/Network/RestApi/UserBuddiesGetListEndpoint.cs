// Stand-in for the publisher SDK (AsmodeeNet REST API): the signed-in user's buddies, answered from the in-process RestServer.
using System;
using System.Linq;
using AsmodeeNet.Foundation;

namespace AsmodeeNet.Network.RestApi
{
    public class BuddyOrIgnoredData
    {
        public int Id;
        public string Name;
    }

    public class UserBuddiesGetListEndpoint
    {
        private readonly int offset;
        private readonly int limit;

        /// <summary>
        /// -1 for both asks for the whole list.
        /// </summary>
        public UserBuddiesGetListEndpoint(int offset, int limit)
        {
            this.offset = offset;
            this.limit = limit;
        }

        /// <summary>
        /// The callback runs before Execute returns, unlike the SDK, whose web request answers
        /// later.
        /// </summary>
        public void Execute(Action<PaginatedResult<BuddyOrIgnoredData>, WebError> onCompletion)
        {
            OAuthGate gate = CoreApplication.Instance.OAuthGate;
            WebError error = RestServer.CheckSignedIn(gate);
            if (error != null)
            {
                onCompletion(null, error);
                return;
            }
            RestServer server = CoreApplication.Instance.RestServer;
            var buddies = (server.Buddies.TryGetValue(gate.UserDetails.UserId, out var ids) ? ids : Enumerable.Empty<int>())
                .Select(id => new BuddyOrIgnoredData { Id = id, Name = server.AccountById(id)?.LoginName }).ToList();
            onCompletion(new PaginatedResult<BuddyOrIgnoredData>(buddies, Math.Max(offset, 0), limit < 0 ? buddies.Count : limit), null);
        }
    }
}
