using AsmodeeNet.Foundation;
using AsmodeeNet.Network;
using AsmodeeNet.UserInterface;
using UnityEngine;
using UnityEngine.Events;


 
namespace iron.landing
{
    /// <summary>
    /// Same flow as the lobby button, used for leaderboards.
    /// </summary>
    public class LeaderboardsButton : MonoBehaviour
    {
        [SerializeField] private UnityEvent onSuccessEvent = default;


        public void Event_TryEnterLeaderboards() 
        {
            // If the status check fails, a silent login is tried. onSuccessEvent fires only when
            // no error comes back.
            CoreApplication.Instance.CommunityHub.RequireOnlineStatus(typeof(InternetConnectionWithScalableServerConnectionRequiredStatus), () =>
                {
                    onSuccessEvent.Invoke();
                },
                () => {
                    // user is not logged in; we can try to login directly silently
                    CoreApplication.Instance.OAuthGate.GetPrivateAccessToken(false, error =>
                    {
                        if (error == null)
                            onSuccessEvent.Invoke();
                    });
                });

            
            // Second request issued right away. Both success paths can fire, so listeners may run
            // more than once.
            CoreApplication.Instance.CommunityHub.RequireOnlineStatus(typeof(InternetConnectionWithScalableServerConnectionRequiredStatus), () =>
                {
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
