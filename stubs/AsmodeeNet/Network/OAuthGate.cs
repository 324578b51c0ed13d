// Stand-in for the publisher SDK (AsmodeeNet): the OAuth gate that holds the signed-in user's token and details.
using System;

namespace AsmodeeNet.Network
{
    public class OAuthGate
    {
        /// <summary>
        /// Null until a user signs in.
        /// </summary>
        public string AccessToken { get; private set; }

        public User UserDetails { get; private set; }

        /// <summary>
        /// Calls back with no error once a user is signed in, else with the error.
        /// </summary>
        public void GetPrivateAccessToken(bool forceRefresh, Action<string> onDone)
        {
            onDone(AccessToken == null ? "not signed in" : null);
        }

        public void SignIn(User user)
        {
            UserDetails = user;
            AccessToken = Guid.NewGuid().ToString("N");
        }

        public void SignOut()
        {
            UserDetails = null;
            AccessToken = null;
        }
    }

    /// <summary>
    /// The account as the publisher's server describes it; Features name what the account owns.
    /// </summary>
    public class User
    {
        public int UserId;
        public string LoginName;
        public string[] Features = new string[0];
    }
}
