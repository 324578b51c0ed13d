// Stand-in for the publisher SDK (AsmodeeNet): the game server connection, in-process with no network.
using AsmodeeNet.Network.RestApi;
using AsmodeeNet.Network.ScalableServer;
using AsmodeeNet.Network.ScalableServer.Chat;
using UnityEngine;

namespace AsmodeeNet.Network
{
    public class ScalableServerManager
    {
        /// <summary>
        /// Not in the SDK: the game server itself, in-process. A test acting as other players calls it directly.
        /// </summary>
        public GameServer Server { get; } = new GameServer();

        public AuthenticationWorkflow AuthenticationWorkflow { get; }
        public ServerConnection ServerConnection { get; }
        public LobbyWorkflow LobbyWorkflow { get; }
        public GameWorkflow GameWorkflow { get; }
        public GeneralWorkflow GeneralWorkflow { get; }
        public ChatWorkflow ChatWorkflow { get; } = new ChatWorkflow();

        /// <summary>
        /// What the server sends reaches the game on the host's frames.
        /// </summary>
        public ScalableServerManager(MonoBehaviour host, RestServer restServer)
        {
            AuthenticationWorkflow = new AuthenticationWorkflow(Server);
            ServerConnection = new ServerConnection(Server, AuthenticationWorkflow, restServer);
            LobbyWorkflow = new LobbyWorkflow(Server, ServerConnection, AuthenticationWorkflow);
            GameWorkflow = new GameWorkflow(Server, ServerConnection, AuthenticationWorkflow);
            GeneralWorkflow = new GeneralWorkflow(Server, ServerConnection, AuthenticationWorkflow);
            host.StartCoroutine(ServerConnection.Receive());
        }
    }
}
