/*
 * Counts button clicks down from 10. Each tenth click resets the count and sends a FIND_ME
 * analytics event with no properties.
 */
using System.Collections.Generic;
using AsmodeeNet.Foundation;
using UnityEngine;

namespace iron.input
{
    public class FindMeAnalyticsButton : MonoBehaviour
    {
        private int clicksRequired = 10;
        
        public void OnClick()
        {
            // Example: clicks one to nine bring the counter to 1. The tenth brings it to 0, fires
            // the event and restarts the count at 10.
            clicksRequired--;
            
            Debug.Log($"OnClick {clicksRequired}");
            
            if (clicksRequired <= 0)
            {
                clicksRequired = 10;
                
                Debug.Log("Sending FIND_ME Event to Amplitude");
                
                CoreApplication.Instance.AnalyticsManager.LogEvent("FIND_ME", new Dictionary<string, object>());
            }
        }
    }
}
