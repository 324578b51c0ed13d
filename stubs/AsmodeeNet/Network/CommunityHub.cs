// Stand-in for the publisher SDK (AsmodeeNet): the community hub that asks for an online status and signs in.
using System;
using AsmodeeNet.Network.RestApi;
using com.daysofwonder;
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
        }

        /// <summary>
        /// Signs in the local account named by the setting, on the game server and the OAuth gate.
        /// </summary>
        public void RequireOnlineStatus(Type status)
        {
            var workflow = server.AuthenticationWorkflow;
            if (workflow.AuthenticatedPlayer == null)
            {
                workflow.AuthenticatedPlayer = new Player { Name = Environment.GetEnvironmentVariable(AccountSetting) ?? "LocalPlayer" };
                gate.SignIn(restServer.Account(workflow.AuthenticatedPlayer.Name));
                Debug.Log("[CommunityHub] Signed in as " + workflow.AuthenticatedPlayer.Name + " (" + status.Name + ")");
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
    }
}
