// Stand-in for the rules engine (IronCanis.match): the thread that runs a match. Running it (a start or a
// resume) sends the client the match's whole state, from which the client builds its entity trees, unless
// the set-up of an offline game has sent it already.
namespace IronCanis.match
{
    public class MatchThread
    {
        private readonly IronMatch match;

        public MatchThread(IronMatch match)
        {
            this.match = match;
        }

        public void Run()
        {
            match.SendFirstState();
        }
    }
}
