// Stand-in for the publisher SDK (AsmodeeNet): the contents the community hub shows: the login banner and the
// account panel. A test acts as the user through their Select/Close/LogOut.
using System;
using AsmodeeNet.Network;

namespace AsmodeeNet.UserInterface
{
    public abstract class CommunityHubContent
    {
        internal CommunityHub Hub;
    }

    public class LoginBannerContent : CommunityHubContent
    {
        public event Action LoginBannerDidSelectAccount;

        /// <summary>
        /// The user picks the account on the banner.
        /// </summary>
        public void SelectAccount() => LoginBannerDidSelectAccount?.Invoke();
    }

    public class UserAccountContent : CommunityHubContent
    {
        public event Action UserAccountDidClose;
        public event Action UserDidLogOut;

        public void Close() => UserAccountDidClose?.Invoke();

        /// <summary>
        /// The user logs out from the panel.
        /// </summary>
        public void LogOut()
        {
            Hub.LogOut();
            UserDidLogOut?.Invoke();
        }
    }
}
