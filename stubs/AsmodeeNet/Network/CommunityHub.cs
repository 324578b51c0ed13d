// Stand-in for the publisher SDK (AsmodeeNet): the community hub that asks for an online status and signs in, and
// holds the contents (banner, account panel) shown in it.
using System;
using System.Collections.Generic;
using AsmodeeNet.Network.RestApi;
using AsmodeeNet.UserInterface;
using UnityEngine;

namespace AsmodeeNet.Network
{
    public class CommunityHub
    {
        /// <summary>
        /// The setting that names the local account signed in here.
        /// </summary>
        public const string AccountSetting = "IRON_ACCOUNT";

        private readonly ScalableServerManager server;
        private readonly OAuthGate gate;
        private readonly RestServer restServer;

        public CommunityHub(ScalableServerManager server, OAuthGate gate, RestServer restServer)
        {
            this.server = server;
            this.gate = gate;
            this.restServer = restServer;
            server.ServerConnection.ConnectionChanged += online => networkReachabilityDidChange?.Invoke(online);
        }

        public readonly List<CommunityHubContent> CommunityHubContents = new List<CommunityHubContent>();

        /// <summary>
        /// The hub's old and new size, raised when its contents change.
        /// </summary>
        public event Action<Vector2, Vector2> layoutDidChange;

        // Raised when the network comes or goes: the only network here is the connection to the game server.
        public event Action<bool> networkReachabilityDidChange;

        /// <summary>
        /// Signs in the local account named by the setting, on the game server and the OAuth gate.
        /// </summary>
        public void RequireOnlineStatus(Type status)
        {
            var workflow = server.AuthenticationWorkflow;
            if (workflow.AuthenticatedPlayer == null)
            {
                User user = restServer.Account(Environment.GetEnvironmentVariable(AccountSetting) ?? "LocalPlayer");
                gate.SignIn(user);
                workflow.SignIn(user);
                Debug.Log("[CommunityHub] Signed in as " + user.LoginName + " (" + status.Name + ")");
            }
        }

        /// <summary>
        /// Signs in as above, then calls back; the local account is always reachable, so onFailure is not called.
        /// </summary>
        public void RequireOnlineStatus(Type status, Action onSuccess, Action onFailure)
        {
            RequireOnlineStatus(status);
            onSuccess();
        }

        public void AddContent(CommunityHubContent content)
        {
            CommunityHubContents.Add(content);
            content.Hub = this;
            layoutDidChange?.Invoke(Vector2.zero, Vector2.zero);
        }

        public void RemoveContent(CommunityHubContent content)
        {
            CommunityHubContents.Remove(content);
            layoutDidChange?.Invoke(Vector2.zero, Vector2.zero);
        }

        /// <summary>
        /// Signs the account out of the game server and the OAuth gate.
        /// </summary>
        internal void LogOut()
        {
            gate.SignOut();
            server.AuthenticationWorkflow.SignOut();
        }
    }
}
