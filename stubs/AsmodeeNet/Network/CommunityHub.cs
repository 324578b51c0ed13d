// Stand-in for the publisher SDK (AsmodeeNet): the community hub that asks for an online status and signs in.
using System;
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

        public CommunityHub(ScalableServerManager server)
        {
            this.server = server;
        }

        /// <summary>
        /// Signs in the local account named by the setting.
        /// </summary>
        public void RequireOnlineStatus(Type status)
        {
            var workflow = server.AuthenticationWorkflow;
            if (workflow.AuthenticatedPlayer == null)
            {
                workflow.AuthenticatedPlayer = new Player { Name = Environment.GetEnvironmentVariable(AccountSetting) ?? "LocalPlayer" };
                Debug.Log("[CommunityHub] Signed in as " + workflow.AuthenticatedPlayer.Name + " (" + status.Name + ")");
            }
        }
    }
}
