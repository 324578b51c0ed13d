/*
 * Opens and closes the strategic map view through an animator bool, driven by camera zoom, a
 * hotkey and public calls. Update reacts to zoom only when the camera's target zoom percent
 * changes. Rising above zoomThreshold opens the view, and falling below it closes the view. The
 * key flips the view unless the camera control blocks keys. Opening also fires the "StrategicView"
 * cutscene signal.
 */
using cutscenes;
using solnerex.core;
using iron.camera;
using UnityEngine;

namespace iron.match.ui {
    public class StrategicView : MonoBehaviour {
        [SerializeField] protected Animator animator;
        [SerializeField] private KeyCode openViewKey = KeyCode.M;
        [SerializeField] private float zoomThreshold = 0.99f;
        /// <summary>
        /// Holds the last seen TargetZoomPercent, not a threshold. Example with a threshold of
        /// 0.99: zoom going from 0.5 to 1.0 opens the view, going from 1.0 to 0.8 closes it, and
        /// exactly 0.99 does neither.
        /// </summary>
        private float cachedZoomThreshold;
        private CameraControlProvider cameraControl;

        private bool isViewOpen;
        private static readonly int ViewOn = Animator.StringToHash("StrategicViewOn");

        protected virtual void Start() {
            cameraControl = Finder.FindOrThrow<CameraControlProvider>();
        }

        protected virtual void Update() {
            if (cachedZoomThreshold != cameraControl.TargetZoomPercent) {
                if (!isViewOpen && cameraControl.TargetZoomPercent > zoomThreshold) {
                    show();
                } else if (isViewOpen && cameraControl.TargetZoomPercent < zoomThreshold) {
                    hide();
                }

                cachedZoomThreshold = cameraControl.TargetZoomPercent;
            }

            if (Input.GetKeyUp(openViewKey) && !cameraControl.BlockKeyAndZoom) {
                if (!isViewOpen) {
                    show();
                } else {
                    hide();
                }
            }
        }

        /// <summary>
        /// Both show and hide check isViewOpen first, so the animator write and the signal happen
        /// only on a real change of state.
        /// </summary>
        protected void show() {
            if (!isViewOpen) {
                isViewOpen = true;
                animator.SetBool(ViewOn, isViewOpen);
                Finder.FindOrThrow<CutSceneManager>().FireSignal("StrategicView");
            }
        }

        protected void hide() {
            if (isViewOpen) {
                isViewOpen = false;
                animator.SetBool(ViewOn, isViewOpen);
            }
        }

        public void ForceClose() {
            if (isViewOpen) {
                hide();
            }
        }

        /// <summary>
        /// Tracing all four cases shows that each call flips the view whatever the value is: true
        /// while open hides, true while closed shows, false while closed shows, and false while
        /// open hides.
        /// </summary>
        public void Toggle(bool value) {
            if (value && isViewOpen) {
                hide();
            } else if (!value && !isViewOpen) {
                show();
            } else {
                if (value) {
                    show();
                } else {
                    hide();
                }
            }
        }
    }
}
