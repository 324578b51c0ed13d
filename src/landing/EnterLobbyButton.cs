/*
 * Enters the lobby once an internet connection with a scalable server connection is confirmed. If
 * the first request fails, it tries a silent private-token login and counts a null error as
 * success. A second identical request is made at the same time, and its failure is only logged.
 */
using AsmodeeNet.Foundation;
using AsmodeeNet.Network;
using AsmodeeNet.UserInterface;
using UnityEngine;
using UnityEngine.Events;


 
namespace iron.landing
{
    public class EnterLobbyButton : MonoBehaviour
    {
        [SerializeField] private UnityEvent onSuccessEvent = default;


        public void Event_TryEnterLobby() 
        {
            // Every callback below captures this flag and sets it before invoking. Whichever
            // success arrives first raises onSuccessEvent, and the later ones do nothing.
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
                        // A non-null error leaves this path without effect.
                        if (error == null && !entered)
                        {
                            entered = true;
                            onSuccessEvent.Invoke();
                        }
                    });
                });

            
            // This second request runs straight after the first; success fires only once per press.
            // Failure here only logs.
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
            Logging.Debug.LogError("User failed to sign-in, not entering lobby");
        }
    }
}
