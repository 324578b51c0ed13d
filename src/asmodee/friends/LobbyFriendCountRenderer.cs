/*
 * The displayed text also serves as the stored count. A fetched buddy list sets it, and each add
 * or remove event parses it, moves it by one and writes it back. The badge is shown on a
 * successful fetch and hidden on sign-out. OnDisable checks for null before detaching, so teardown
 * works even when the application or its server manager is gone.
 */
using System;
using AsmodeeNet.Foundation;
using AsmodeeNet.Network;
using AsmodeeNet.Network.RestApi;
using com.daysofwonder.@async;
using TMPro;
using UnityEngine;

namespace iron.asmodee.friends {
    /// <summary>
    /// Shows the friend count, loaded in full on enable when signed in and on sign-in, and then adjusted
    /// by buddy add and remove events.
    /// </summary>
    public class LobbyFriendCountRenderer : MonoBehaviour {
        [SerializeField]
        private GameObject friendCountObject;
        
        [SerializeField]
        private TMP_Text friendCount;
        
        [SerializeField]
        private GameObject friendsList;
        
        private void OnEnable() {
            CoreApplication.Instance.ScalableServerManager.AuthenticationWorkflow.Authenticated += onAuthenticated;
            CoreApplication.Instance.ScalableServerManager.AuthenticationWorkflow.DeAuthenticated += onDeauthenticated;
            CoreApplication.Instance.ScalableServerManager.ServerConnection.AsyncBuddyAddedRequestReceived += onBuddyAdded;
            CoreApplication.Instance.ScalableServerManager.ServerConnection.AsyncBuddyRemovedRequestReceived += onBuddyRemoved;
            // When the player is already signed in at enable time, the list is fetched at once
            // rather than waiting for a sign-in event.
            if (CoreApplication.Instance.ScalableServerManager.AuthenticationWorkflow.AuthenticatedPlayer != null) {
                onAuthenticated();
            }
        }

        private void OnDisable() {
            if (CoreApplication.Instance?.ScalableServerManager?.AuthenticationWorkflow != null) {
                CoreApplication.Instance.ScalableServerManager.AuthenticationWorkflow.Authenticated -= onAuthenticated;
                CoreApplication.Instance.ScalableServerManager.AuthenticationWorkflow.DeAuthenticated -= onDeauthenticated;
            }

            if (CoreApplication.Instance?.ScalableServerManager?.ServerConnection != null) {
                CoreApplication.Instance.ScalableServerManager.ServerConnection.AsyncBuddyAddedRequestReceived -= onBuddyAdded;
                CoreApplication.Instance.ScalableServerManager.ServerConnection.AsyncBuddyRemovedRequestReceived -= onBuddyRemoved;
            }
        }

        public void Event_OpenFriendsList() {
            friendsList.SetActive(true);
        }

        private void onAuthenticated() {
            UserBuddiesGetListEndpoint endpoint = new UserBuddiesGetListEndpoint(-1, -1);

            endpoint.Execute(onBuddyListReceived);
        }
        
        private void onDeauthenticated() {
            if (friendCountObject.activeSelf) {
                friendCountObject.SetActive(false);
            }
        }

        private void onBuddyAdded(AsyncBuddyAddedRequest asyncBuddyAddedRequest, long id) {
            // Int32.Parse throws FormatException when the text is not an integer; otherwise "12"
            // becomes "13".
            int count = Int32.Parse(friendCount.text);
            count++;
            friendCount.text = count.ToString();
        }

        private void onBuddyRemoved(AsyncBuddyRemovedRequest asyncBuddyRemovedRequest, long id) {
            int count = Int32.Parse(friendCount.text);
            count--;
            friendCount.text = count.ToString();
        }

        private void onBuddyListReceived(PaginatedResult<BuddyOrIgnoredData> list, WebError error) {
            // On error the badge and the text keep their previous state.
            if (error == null) {
                if (friendCountObject.activeSelf == false) {
                    friendCountObject.SetActive(true);
                }

                // The count is the number of elements in the returned result.
                friendCount.text = list.Elements.Length.ToString();
            }
        }
    }
}
