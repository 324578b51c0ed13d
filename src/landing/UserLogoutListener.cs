/*
 * Raises onLoggedOut when the community hub's user account content reports a logout. While
 * enabled, it listens for hub layout changes. Each change finds the first UserAccountContent among
 * the hub contents and subscribes to its UserDidLogOut. OnDisable removes both subscriptions.
 */
using AsmodeeNet.Foundation;
using AsmodeeNet.UserInterface;
using UnityEngine;
using UnityEngine.Events;

namespace iron.landing
{
    public class UserLogoutListener : MonoBehaviour
    {
        [SerializeField] private UnityEvent onLoggedOut;

        private UserAccountContent userAccountContent;

        private void OnEnable()
        {
            CoreApplication.Instance.CommunityHub.layoutDidChange += onHubLayoutUpdated;
        }

        private void OnDisable()
        {
            // The null-conditional lets OnDisable run when CoreApplication.Instance is no longer
            // available.
            if (CoreApplication.Instance?.CommunityHub != null)
            {
                CoreApplication.Instance.CommunityHub.layoutDidChange -= onHubLayoutUpdated;
            }

            if (userAccountContent != null)
            {
                userAccountContent.UserDidLogOut -= userDidLogOut;
            }
        }

        private void onHubLayoutUpdated(Vector2 v1, Vector2 v2)
        {
            foreach (CommunityHubContent content in CoreApplication.Instance.CommunityHub.CommunityHubContents)
            {
                if (content is UserAccountContent accountContent)
                {
                    // If no UserAccountContent is found, the field keeps the one found on an
                    // earlier layout change.
                    userAccountContent = accountContent;
                    break;
                }
            }

            if (userAccountContent != null)
            {
                // Removing before adding keeps exactly one subscription, even though this runs on
                // every layout change.
                userAccountContent.UserDidLogOut -= userDidLogOut;
                userAccountContent.UserDidLogOut += userDidLogOut;
            }
        }

        private void userDidLogOut()
        {
            onLoggedOut.Invoke();
        }
    }
}
