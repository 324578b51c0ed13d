/*
 * Registers for the "ScalableServerNotification" notification while enabled and logs an
 * error-level message when one arrives, ignoring its content. OnDisable checks the application and
 * its notification center for null before removing the observer.
 */
using AsmodeeNet.Foundation;
using UnityEngine;

namespace iron.asmodee.notifications {
    public class PushNotificationListener : MonoBehaviour {
        private void OnEnable() {
            CoreApplication.Instance.NotificationCenter.AddObserver(this, "ScalableServerNotification", onPushNotificationReceived, null);
        }

        private void OnDisable() {
            if (CoreApplication.Instance != null && 
                CoreApplication.Instance.NotificationCenter != null) {
                CoreApplication.Instance.NotificationCenter.RemoveObserver(this, "ScalableServerNotification", null);
            }
        }

        private void onPushNotificationReceived(Notification notification) {
            Debug.LogError(string.Format("WE GOT A PUSH NOTIFICATION!!!!!!"));
        }
    }
}
