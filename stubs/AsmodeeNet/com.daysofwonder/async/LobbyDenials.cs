// Stand-in for the publisher's server protocol (com.daysofwonder.async): why the lobby refused a join or a start.
namespace com.daysofwonder.async
{
    public class LobbyJoinDeniedRequest
    {
        public static class Types
        {
            public enum JoinError
            {
                GameIdNonexistent,
                WrongPassword,
                KarmaTooLow,
                RankTooLow,
                RankTooHigh,
                ServerError
            }
        }
    }

    public class LobbyStartGameDeniedRequest
    {
        public static class Types
        {
            public enum StartError
            {
                GameIdNonexistent
            }
        }
    }
}
