using System;
using UnityEngine;

namespace iron.match.renderers.area
{
    /// <summary>
    /// This class will be an adhoc place for associating events that come from the death animation
    /// state with their correct responses.
    /// </summary>
    public class DeathAnimationEvents : MonoBehaviour
    {
        /// <summary>
        /// Starts with an empty delegate, so Invoke works even when nobody has subscribed.
        /// </summary>
        public Action OnAnimationComplete = () => { };

        /// <summary>
        /// Called as an animation event from the death clip.
        /// </summary>
        public void Event_InvokeAnimationComplete()
        {
            OnAnimationComplete.Invoke();
        }
    }
}
