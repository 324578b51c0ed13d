// Stand-in for the publisher's server protocol (com.daysofwonder.async): the state of a game a player sits in.
using System.Collections.Generic;
using Google.Protobuf;

namespace com.daysofwonder.async
{
    public enum GameStatus
    {
        Pregame,
        StatusInitApproved,
        StatusPlaying,
        InProgress = StatusPlaying,
        StatusPaused
    }

    public class StatusReport
    {
        public long GameId;
        public GameStatus Status;
        public GameConfiguration Configuration;
        public List<Player> Players = new List<Player>();
        public int ActivePlayer;
        public List<int> Forfeiters = new List<int>();
        public List<int> TimedOutPlayers = new List<int>();
        public List<int> LeftPlayers = new List<int>();
        public List<int> PlayerUserDataRequired = new List<int>();
        public List<int> PlayerUserDataUpdated = new List<int>();
        public List<PlayerPregameData> UserData = new List<PlayerPregameData>();

        /// <summary>
        /// Null unless the game waits for invited players to answer.
        /// </summary>
        public InvitationDetails Invitation;

        /// <summary>
        /// The game's own state, packed; the server does not read it.
        /// </summary>
        public ByteString Data = ByteString.Empty;

        public static class Types
        {
            public class PlayerClock
            {
                public int PlayerId;
                public Clock Clock = new Clock();
            }
        }
    }

    public class InvitationDetails
    {
        public List<Types.Confirmation> Confirmation = new List<Types.Confirmation>();

        public static class Types
        {
            public class Confirmation
            {
                public int PlayerId;
                public bool Accepted;
            }
        }
    }
}
