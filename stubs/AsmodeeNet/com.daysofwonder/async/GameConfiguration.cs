// Stand-in for the publisher's server protocol (com.daysofwonder.async): the settings of a table.
using Google.Protobuf;

namespace com.daysofwonder.async
{
    public class GameConfiguration
    {
        public string Name = "";
        public int FirstPlayer;
        public Types.GameMode GameMode;
        public bool Lurkable;
        public int MinKarma;
        public int MinRankscore;
        public int MinPlayers;
        public int MaxPlayers;
        public Types.Observers ObservableBy;
        public bool Private;
        public bool Rated;
        public int RulesEngineVersion;
        public int Timeout;
        public int IdleTime;

        /// <summary>
        /// The game's own settings, packed; the server does not read them.
        /// </summary>
        public ByteString Data = ByteString.Empty;

        public static class Types
        {
            public enum GameMode
            {
                Bot2,
                Live,
                // The game writes Normal for a live table, which the lobby reads as Live.
                Normal = Live,
                Asynchronous
            }

            public enum Observers
            {
                __NONE,
                NoObserver = __NONE
            }
        }
    }
}
