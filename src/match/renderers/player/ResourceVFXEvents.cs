/*
 * Lets an animation event call Event_AnimationTriggered to notify subscribers such as the resource
 * counters.
 */
using System;
using UnityEngine;

namespace iron.match.renderers.player
{
    public class ResourceVFXEvents : MonoBehaviour
    {
        public event Action OnAnimationTriggered;
        public void Event_AnimationTriggered() => OnAnimationTriggered?.Invoke();
    }
}
