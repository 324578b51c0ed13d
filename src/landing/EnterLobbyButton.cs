using AsmodeeNet.Foundation;
using AsmodeeNet.Network;
using AsmodeeNet.UserInterface;
using UnityEngine;
using UnityEngine.Events;


 
namespace iron.landing
{
    /// <summary>
    /// Fires onSuccessEvent once the player has an online connection with a server login.
    /// </summary>
    public class EnterLobbyButton : MonoBehaviour
    {
        [SerializeField] private UnityEvent onSuccessEvent = default;


        public void Event_TryEnterLobby() 
        {
            // If the status check fails, a silent login is tried (false passed). A failed silent
            // login fires nothing.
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

            
            // This second request runs straight after the first, so success can fire twice.
            // Failure here only logs.
            CoreApplication.Instance.CommunityHub.RequireOnlineStatus(typeof(InternetConnectionWithScalableServerConnectionRequiredStatus), () =>
                {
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
