/*
 * Raises onSuccessEvent once the user has an internet connection with a scalable server
 * connection. When the status check fails, a silent login is tried. An identical second check is
 * started right away, and its failure logs an error. The isAchievements field is serialized here
 * but not read.
 */
using AsmodeeNet.Foundation;
using AsmodeeNet.Network;
using AsmodeeNet.UserInterface;
using UnityEngine;
using UnityEngine.Events;

namespace iron.landing
{
    public class RequireLoginButton : MonoBehaviour
    {
        [SerializeField] private bool isAchievements;
        [SerializeField] private UnityEvent onSuccessEvent = default;

        public void Event_TryLogin()
        {
            // This flag is shared by every callback of one Event_TryLogin call, so the late
            // callbacks see that the event has already fired.
            bool invoked = false;
            CoreApplication.Instance.CommunityHub.RequireOnlineStatus(typeof(InternetConnectionWithScalableServerConnectionRequiredStatus),
                () =>
                {
                    if (!invoked)
                    {
                        invoked = true;
                        onSuccessEvent.Invoke();
                    }
                },
                () =>
                {
                    // user is not logged in; we can try to login directly silently
                    CoreApplication.Instance.OAuthGate.GetPrivateAccessToken(false, error =>
                    {
                        // Success needs both a null error and no earlier invocation. Failures on
                        // this path are silent.
                        if (error == null && !invoked)
                        {
                            invoked = true;
                            onSuccessEvent.Invoke();
                        }
                    });
                });

            
            // Issued right away as well; onSuccessEvent still fires at most once per try.
            CoreApplication.Instance.CommunityHub.RequireOnlineStatus(typeof(InternetConnectionWithScalableServerConnectionRequiredStatus),
                () =>
                {
                    if (!invoked)
                    {
                        invoked = true;
                        onSuccessEvent.Invoke();
                    }
                },
                () => onFailure());
        }


        private static void onFailure()
        {
            Debug.LogError("User failed to sign-in, not entering leaderboards");
        }
    }
}
