// Stand-in for the publisher's server protocol (com.daysofwonder.async): the messages the server pushes to a client.
namespace com.daysofwonder.async
{
    /// <summary>
    /// A game was made from a table, or a friend invited this player (InvitedBy is then the friend's account id).
    /// </summary>
    public class GameCreatedRequest
    {
        public int InvitedBy;
        public GameDetails Details;
    }

    public class InvitationAnsweredRequest
    {
        public long GameId;
        public int PlayerId;
        public bool Accepted;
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
