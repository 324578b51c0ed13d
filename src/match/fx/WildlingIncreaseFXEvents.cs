using System;
using UnityEngine;

namespace iron.match.fx
{
    /// <summary>
    /// adds methods that can be hooked into animator state scripts.
    /// </summary>
    public class WildlingIncreaseFXEvents : MonoBehaviour
    {

        /// <summary>
        /// Starts with a no-op handler, so invoking it with no subscribers is harmless.
        /// </summary>
        public event Action OnIncrease = () => { };

        public void Event_OnIncrease()
        {
            OnIncrease?.Invoke();
        }
    }
}
