// Stand-in for the publisher SDK (AsmodeeNet): whether the connection to the game server is up.
namespace AsmodeeNet.Network.ScalableServer
{
    public enum ConnectionState
    {
        Disconnected,
        Connected
    }
}
