// Stand-in for the publisher's server protocol (com.daysofwonder.async): a table as the lobby lists it, and a player's data for it.
using System.Collections.Generic;
using Google.Protobuf;

namespace com.daysofwonder.async
{
    public class GameDetails
    {
        public long GameId;
        public GameConfiguration Configuration;
        public List<Player> Players = new List<Player>();
        public List<PlayerPregameData> UserData = new List<PlayerPregameData>();
    }

    /// <summary>
    /// What one seated player sent with the join (the game's own bytes).
    /// </summary>
    public class PlayerPregameData
    {
        public int PlayerId;
        public ByteString Data = ByteString.Empty;
    }
}
