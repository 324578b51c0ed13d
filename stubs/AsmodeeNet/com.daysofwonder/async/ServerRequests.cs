// Stand-in for the publisher's server protocol (com.daysofwonder.async): the messages the server pushes to a client.
using System.Collections.Generic;

namespace com.daysofwonder.async
{
    /// <summary>
    /// A game was made from a table, or a friend invited this player (InvitedBy is then the friend's account id).
    /// </summary>
    public class GameCreatedRequest
    {
        public int InvitedBy;

        /// <summary>
        /// The account id of the player this request is sent to.
        /// </summary>
        public int LocalPlayerId;
        public GameDetails Details;
    }

    public class InvitationAnsweredRequest
    {
        public long GameId;
        public int PlayerId;
        public bool Accept;
    }

    /// <summary>
    /// The state of the games asked for.
    /// </summary>
    public class GameStatusReportRequest
    {
        public List<StatusReport> Reports = new List<StatusReport>();
    }

    /// <summary>
    /// A request of this client failed on the server.
    /// </summary>
    public class ErrorRequest
    {
        public ErrorCode Code;
    }

    public class AsyncBuddyAddedRequest
    {
        public int BuddyId;
    }

    public class AsyncBuddyRemovedRequest
    {
        public int BuddyId;
    }
}
