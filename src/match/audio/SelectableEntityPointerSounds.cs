/*
 * Plays configured sounds for pointer events on a selectable object. Click, press and release
 * respect the leftClickOnly filter and stay silent while the camera is pinch-zooming. Release also
 * needs the pointer to still be over the object and eligible for a click. Entering starts the
 * within sound and keeps its handle. Exiting or disabling goes through stopWithin, which stops
 * that sound only if it loops, then plays the exit sound.
 */
using solnerex.core;
using UnityEngine;
using UnityEngine.EventSystems;
using lotus;
using iron.camera;

namespace iron.match.audio
{
    public class SelectableEntityPointerSounds : MonoBehaviour, IPointerClickHandler, IPointerDownHandler, IPointerUpHandler, IPointerEnterHandler, IPointerExitHandler
    {

        [SerializeField] private string clickSound;
        [SerializeField] private string withinSound;
        [SerializeField] private string exitSound;
        [SerializeField] private string downSound;
        [SerializeField] private string upSound;
        [SerializeField] private bool leftClickOnly = true;

        /// <summary>
        /// Set on enter and cleared by stopWithin. It is the flag that lets the release sound play.
        /// </summary>
        private bool isWithin;
        /// <summary>
        /// Handle returned by AudioUtil.Play on enter. It is kept so a looping within sound can be
        /// stopped later.
        /// </summary>
        private AudioObject withinLoop;

        /// <summary>
        /// Looks up the camera provider on every call. A pointer counts as a single touch unless a
        /// pinch zoom is in progress.
        /// </summary>
        private bool isSingleTouch()
        {
            CameraControlProvider ccp = Finder.FindOrThrow<CameraControlProvider>();
            return !ccp.IsPinchZooming;
        }

        void IPointerClickHandler.OnPointerClick(PointerEventData eventData)
        {
            if (!leftClickOnly || eventData.button == PointerEventData.InputButton.Left)
            {
                if (isSingleTouch())
                {
                    AudioUtil.Play(clickSound, null);
                }
            }
        }

        void IPointerDownHandler.OnPointerDown(PointerEventData eventData)
        {
            if (!leftClickOnly || eventData.button == PointerEventData.InputButton.Left)
            {
                if (isSingleTouch())
                {
                    AudioUtil.Play(downSound, null);
                }
            }
        }

        void IPointerUpHandler.OnPointerUp(PointerEventData eventData)
        {
            // The release sound plays only when Unity still treats the press as a possible click
            // and the pointer has not left the object.
            if (eventData.eligibleForClick && isWithin)
            {
                if (!leftClickOnly || eventData.button == PointerEventData.InputButton.Left)
                {
                    if (isSingleTouch())
                    {
                        AudioUtil.Play(upSound, null);
                    }
                }
            }
        }

        void IPointerEnterHandler.OnPointerEnter(PointerEventData eventData)
        {
            isWithin = true;
            withinLoop = AudioUtil.Play(withinSound, null);
        }

        void IPointerExitHandler.OnPointerExit(PointerEventData eventData)
        {
            stopWithin();
        }

        private void OnDisable()
        {
            stopWithin();
        }

        private void stopWithin()
        {
            isWithin = false;
            if (withinLoop != null)
            {
                // Only looping sounds are stopped here; a one-shot within sound is left to finish
                // on its own.
                if (withinLoop.audioItem.Loop != AudioItem.LoopMode.None)
                {
                    withinLoop.Stop();
                }
                withinLoop = null;
            }
            // Plays on every call, including OnDisable when the pointer never entered.
            AudioUtil.Play(exitSound, null);
        }
    }
}
