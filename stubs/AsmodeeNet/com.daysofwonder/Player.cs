// Stand-in for the publisher's server protocol (com.daysofwonder): a player as the server describes it.
namespace com.daysofwonder
{
    public class Player
    {
        /// <summary>
        /// The player's id within one game (its seat); 0 outside a game.
        /// </summary>
        public int Id;

        /// <summary>
        /// The account's id on the publisher's servers.
        /// </summary>
        public int WWWId;

        public string Name;
        public int Karma;
        public float RankScore;

        public Player SeatedAs(int id) => new Player { Id = id, WWWId = WWWId, Name = Name, Karma = Karma, RankScore = RankScore };

        public override string ToString() => Name;
    }
}
