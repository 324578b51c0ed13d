/*
 * Opens the leaderboards once the CommunityHub reports an internet connection with a scalable
 * server connection. On failure, the first request tries a silent login through
 * GetPrivateAccessToken(false). The second request, made right away, logs an error on failure.
 */
using AsmodeeNet.Foundation;
using AsmodeeNet.Network;
using AsmodeeNet.UserInterface;
using UnityEngine;
using UnityEngine.Events;


 
namespace iron.landing
{
    public class LeaderboardsButton : MonoBehaviour
    {
        [SerializeField] private UnityEvent onSuccessEvent = default;


        public void Event_TryEnterLeaderboards() 
        {
            // This flag is shared by all three success callbacks of one press, and the first one
            // to run sets it. A later press starts with a new flag.
            bool entered = false;
            CoreApplication.Instance.CommunityHub.RequireOnlineStatus(typeof(InternetConnectionWithScalableServerConnectionRequiredStatus), () =>
                {
                    if (entered) return;
                    entered = true;
                    onSuccessEvent.Invoke();
                },
                () => {
                    // user is not logged in; we can try to login directly silently
                    CoreApplication.Instance.OAuthGate.GetPrivateAccessToken(false, error =>
                    {
                        // The silent login counts as success only when it returns a null error.
                        if (error == null && !entered)
                        {
                            entered = true;
                            onSuccessEvent.Invoke();
                        }
                    });
                });

            
            // Second request issued right away; listeners still run only once per press.
            CoreApplication.Instance.CommunityHub.RequireOnlineStatus(typeof(InternetConnectionWithScalableServerConnectionRequiredStatus), () =>
                {
                    if (entered) return;
                    entered = true;
                    onSuccessEvent.Invoke();
                },
                () => onFailure());
        }


        private static void onFailure()
        {
            Debug.LogError("User failed to sign-in, not entering leaderboards");
        }
    }
}
