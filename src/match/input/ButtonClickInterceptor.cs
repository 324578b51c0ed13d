/*
 * Routes a Button's click either to a one-shot interceptor action or, when none is set, to a
 * serialized default UnityEvent. Setting Intercepted raises onBecameIntercepted or
 * onLostInterception, and Event_OnClick clears the action after running it, so each assignment
 * handles at most one click.
 */
using System;
using solnerex.core;
using solnerex.core.commands;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace iron.match.input {
    /// <summary>
    /// Executes a UnityEvent when clicked by default. If "Intercepted" is set to a value, fires it once (and clears it)
    /// </summary>
    [RequireComponent(typeof(Button))]
    public class ButtonClickInterceptor : MonoBehaviour {

        public Button Button { get; private set; }

        [SerializeField]
        private UnityEvent defaultOnClick;

        [SerializeField]
        private UnityEvent onBecameIntercepted;

        [SerializeField]
        private UnityEvent onLostInterception;

        public Action Intercepted {
            get { return intercepted; }
            // Every assignment fires one of the two events, even when the value is unchanged, and
            // assigning null fires onLostInterception.
            set {
                intercepted = value;
                if (value != null) {
                    onBecameIntercepted.Invoke();
                } else {
                    onLostInterception.Invoke();
                }
            }
        }

        private Action intercepted;

        private void Awake() {
            Button = GetComponent<Button>();
        }

        public void Event_OnClick() {
            if (Intercepted != null) {
                Intercepted.Invoke();
                // Clearing goes through the setter, so onLostInterception fires after the
                // interceptor has run.
                Intercepted = null;
            } else {
                defaultOnClick.Invoke();
            }
        }
    }

}
