/*
 * Sends a HEARTBEAT analytics event about every 600 seconds of Time.time. Before each event it
 * pushes karma, rank and owned-DLC properties when a player is authenticated. Start records the
 * baseline time, and Update does nothing until Start has run.
 */
using System;
using System.Collections.Generic;
using AsmodeeNet.Foundation;
using iron.iap;
using iron.match.player;
using UnityEngine;

namespace iron.asmodee.analytics {
    public class AnalyticsHeartbeat : MonoBehaviour {
        private bool initialized;
        private float lastHeartBeat;

        private float secondsTilBeat = 600f;

        // Use this for initialization
        private void Start() {
            lastHeartBeat = Time.time;
            initialized = true;
        }

        // Update is called once per frame
        private void Update() {
            if (Application.isPlaying && initialized && lastHeartBeat + secondsTilBeat < Time.time) {
                // The timer resets before the try block, so a throwing call still waits a full
                // interval instead of retrying every frame. If Start ran at 10s, the first beat
                // fires once Time.time passes 610.
                lastHeartBeat = Time.time;
                try {     
                    com.daysofwonder.Player player = CoreApplication.Instance.ScalableServerManager.AuthenticationWorkflow.AuthenticatedPlayer;
                    if(player != null)
                    {
                      CoreApplication.Instance.AnalyticsManager.SetKarma(player.Karma);
                      // The int cast drops the fraction of RankScore, so 1523.9 is sent as 1523.
                      CoreApplication.Instance.AnalyticsManager.SetEloRating((int)player.RankScore);
                      CoreApplication.Instance.AnalyticsManager.SetUserProperties(IronProducts.GetAnalyticsDlcOwned());
                    }
                    CoreApplication.Instance.AnalyticsManager.LogEvent("HEARTBEAT", new Dictionary<string, object>());
                }
                catch (Exception ex) {
                    Debug.LogWarning($"Caught error trying to log Heartbeat Analytics: {ex}");
                }
            } 

        }
    }
}
