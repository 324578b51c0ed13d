/*
 * Adds a login banner to the community hub while the landing scene is loaded and removes it when
 * any other scene loads. Selecting an account in the banner opens a user account panel in the hub,
 * and selecting it again closes that panel. The panel also closes when it reports closing or when
 * a non-landing scene loads. Each piece of content lives in a field that is null while it is
 * absent from the hub, and those null checks keep at most one instance of each added.
 */
using AsmodeeNet.Foundation;
using AsmodeeNet.UserInterface;
using solnerex;
using iron.scenes;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace iron.asmodee
{
    public class HubContentManager : MonoBehaviour
    {
        LoginBannerContent loginBannerContent;
        UserAccountContent userAccountContent;

        private void Start()
        {
            CoreApplication.Instance.SceneTransitionManager.SceneDidLoad += onSceneLoaded;
        }

        private void onSceneLoaded(Scene scene)
        {
            if (scene.name == SceneNames.Landing)
            {
                // Loading the landing scene again while the banner is still held adds nothing new.
                if (loginBannerContent == null)
                {
                    loginBannerContent = new LoginBannerContent();
                    CoreApplication.Instance.CommunityHub.AddContent(loginBannerContent);
                    loginBannerContent.LoginBannerDidSelectAccount += loginBannerSelectAccount;
                }
            }
            else
            {
                if (loginBannerContent != null)
                {
                    // The handler is detached before the banner is dropped, so the discarded
                    // banner no longer calls back into this component.
                    loginBannerContent.LoginBannerDidSelectAccount -= loginBannerSelectAccount;
                    CoreApplication.Instance.CommunityHub.RemoveContent(loginBannerContent);
                    loginBannerContent = null;
                }
                // Leaving the landing scene also closes any open account panel.
                closeUserAccount();
            }
        }

        private void loginBannerSelectAccount()
        {
            if (userAccountContent == null)
            {
                userAccountContent = new UserAccountContent();
                CoreApplication.Instance.CommunityHub.AddContent(userAccountContent);
                userAccountContent.UserAccountDidClose += closeUserAccount;
            }
            else
            {
                // A second selection while the panel is open acts as a toggle and closes it.
                closeUserAccount();
            }
        }

        private void closeUserAccount()
        {
            // Does nothing when no panel is open, so the three callers can invoke it freely.
            if(userAccountContent != null)
            {
                userAccountContent.UserAccountDidClose -= closeUserAccount;
                CoreApplication.Instance.CommunityHub.RemoveContent(userAccountContent);
                userAccountContent = null;
            }
        }
    }
}
