/*
 * Cutscene action that waits gestureDelay seconds of unscaled time, shows the gesture hint for its
 * key, and then, if a signal is set, waits for the cut-scene manager to fire that signal. Play
 * wraps this sequence in an IronExecuteEnumerator and passes the blocking flag. Subclasses
 * override showGesture to choose which gesture appears.
 */
using System.Collections;
using System.Collections.Generic;
using iron.match.selection.hinting;
using solnerex.core;
using solnerex.core.data.composition;
using solnerex.core.match;
using solnerex.core.match.selection;
using UnityEngine;

namespace iron.match.scenario.cutscene {

    public class CutsceneShowGesturesOn : cutscenes.CutSceneAction {

        [SerializeField]
        protected GestureKey key;

        [SerializeField]
        private bool blocking;

        [SerializeField]
        private string signal;

        [SerializeField]
        private float gestureDelay;

        public override iron.match.commands.IronMatchCommand Play() {
            return new solnerex.core.commands.IronExecuteEnumerator(play(), blocking);
        }

        protected IEnumerator play() {
            if (gestureDelay > 0) {
                // Unscaled time keeps the delay running while Time.timeScale is 0. With
                // gestureDelay at 0 or below, no frame is skipped.
                var delayUntil = Time.unscaledTime + gestureDelay;
                while (Time.unscaledTime < delayUntil) {
                    yield return null;
                }
            }

            showGesture();

            if (!string.IsNullOrEmpty(signal)) {
                var scenarioManager = Finder.FindOrThrow<cutscenes.CutSceneManager>();
                var waitForSignal = scenarioManager.WaitForSignal(signal);
                // The manager's wait enumerator is stepped by hand and each of its values is
                // re-yielded, so this coroutine ends when that one does.
                while (waitForSignal.MoveNext()) {
                    yield return waitForSignal.Current;
                }
            }
        }

        protected virtual void showGesture() {
            Finder.FindOrThrow<GestureHintManager>().ShowGesture(key);
        }

    }
}
