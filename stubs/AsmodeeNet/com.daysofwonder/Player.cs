// Stand-in for the publisher's server protocol (com.daysofwonder): a player as the server describes it.
namespace com.daysofwonder
{
    public class Player
    {
        public string Name;
        public int Karma;
        public float RankScore;
    }
}
