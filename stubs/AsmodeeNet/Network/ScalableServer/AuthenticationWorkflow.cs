// Stand-in for the publisher SDK (AsmodeeNet): the game server's sign-in state.
using System;
using AsmodeeNet.Network.ScalableServer;
using com.daysofwonder;

namespace AsmodeeNet.Network.ScalableServer
{
    public enum AuthenticationState
    {
        NOT_AUTHENTICATED,
        AUTHENTICATED,
        Authenticated = AUTHENTICATED,
        LoggedIn = AUTHENTICATED,
        JoinedQueue = AUTHENTICATED
    }
}

namespace AsmodeeNet.Network
{
    public class AuthenticationWorkflow
    {
        private readonly GameServer server;
        private User lastUser;

        public AuthenticationWorkflow(GameServer server)
        {
            this.server = server;
        }

        public Player AuthenticatedPlayer { get; private set; }

        public AuthenticationState AuthenticationState => AuthenticatedPlayer != null ? AuthenticationState.AUTHENTICATED : AuthenticationState.NOT_AUTHENTICATED;

        public event Action Authenticated;
        public event Action DeAuthenticated;

        /// <summary>
        /// Connects the account to the game server.
        /// </summary>
        public void SignIn(User user)
        {
            lastUser = user;
            AuthenticatedPlayer = server.Connect(user.UserId, user.LoginName);
            Authenticated?.Invoke();
        }

        /// <summary>
        /// Signs in again the account last signed in, if any.
        /// </summary>
        public void AuthenticateUser()
        {
            if (lastUser != null)
            {
                SignIn(lastUser);
            }
        }

        public void SignOut()
        {
            server.Disconnect(AuthenticatedPlayer);
            AuthenticatedPlayer = null;
            DeAuthenticated?.Invoke();
        }
    }
}
