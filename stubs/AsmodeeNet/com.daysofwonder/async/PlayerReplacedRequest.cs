// Stand-in for the publisher's server protocol (com.daysofwonder.async): a seated player left, forfeited or was
// replaced by a robot.
namespace com.daysofwonder.async
{
    public class PlayerReplacedRequest
    {
        public long GameId;
        public int PlayerId;
        public bool BecomeRobot;
        public PlayerTimeoutRequest.Types.PlayerStatus Status;
    }

    public class PlayerTimeoutRequest
    {
        public static class Types
        {
            public enum PlayerStatus
            {
                StatusLeft,
                TerminatedBySimpleForfeit,
                ByAI
            }
        }
    }
}
