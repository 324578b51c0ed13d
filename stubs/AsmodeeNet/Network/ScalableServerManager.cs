// Stand-in for the publisher SDK (AsmodeeNet): the game server connection, in-process with no network.
using com.daysofwonder;

namespace AsmodeeNet.Network
{
    public class ScalableServerManager
    {
        public AuthenticationWorkflow AuthenticationWorkflow { get; } = new AuthenticationWorkflow();
    }

    public class AuthenticationWorkflow
    {
        public Player AuthenticatedPlayer { get; set; }
    }
}
