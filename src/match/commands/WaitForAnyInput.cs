/*
 * Pauses a command sequence until the player clicks, taps or presses Space or Enter. While it
 * waits, a click-to-continue hint is shown and a static flag is raised. With raycast checking
 * enabled, clicks and taps that land on an active UI image are ignored.
 */
using System.Collections;
using System.Collections.Generic;
using solnerex.core;
using solnerex.core.commands;
using solnerex.core.ui;
using iron.input;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace iron.match.commands
{
    public class WaitForAnyInput : Command
    {
        /// <summary>
        /// This flag is static, so it is shared by every instance. It is true from the start of
        /// execute until input arrives.
        /// </summary>
        public static bool IsWaiting;

        private readonly bool checkRaycastTargets;
        public WaitForAnyInput(bool checkRaycastTargets = false)
        {
            this.checkRaycastTargets = checkRaycastTargets;
        }

        protected override IEnumerator execute()
        {
            IsWaiting = true;

            // Button-down and touch-began events last only one frame. Yielding once here stops the
            // input that triggered this command from also ending the wait.
            if (anyMouseButtonDown() || anyValidKeyDown() || anyTouchBegan())
            {
                yield return null;
            }
            
            Finder.FindOrThrow<ui.RemainingActions>().SetClickToContinue(true);
            while (!anyMouseButtonDown() && !anyValidKeyDown() && !anyTouchBegan())
            {
                yield return null;
            }
            
            Finder.FindOrThrow<ui.RemainingActions>().SetClickToContinue(false);
            IsWaiting = false;
        }

        /// <summary>
        /// Only the left and right buttons count, and only on the frame they are pressed.
        /// </summary>
        private bool anyMouseButtonDown()
        {
            bool leftMouseDown = Input.GetMouseButtonDown(0);
            bool rightMouseDown = Input.GetMouseButtonDown(1);
            return (leftMouseDown || rightMouseDown) && !hitRaycastTarget(Input.mousePosition);
        }

        private bool anyValidKeyDown()
        {
            return Input.GetKeyDown(KeyCode.Space) || Input.GetKeyDown(KeyCode.Return) || Input.GetKeyDown(KeyCode.KeypadEnter);
        }

        /// <summary>
        /// A single new touch that misses a blocking UI target is enough to end the wait.
        /// </summary>
        private bool anyTouchBegan()
        {
            for (int i = 0; i < Input.touchCount; i++)
            {
                var touch = Input.GetTouch(i);
                if (touch.phase == TouchPhase.Began && !hitRaycastTarget(touch.position))
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// This always returns false unless checkRaycastTargets is set. Otherwise the first hit in
        /// RaycastAll's order that has an Image or EmptyImage decides the result, and hits with
        /// neither are skipped. That target blocks the input only if its raycastTarget is on and no
        /// parent has a WaitForInputRaycastTargetOverride.
        /// </summary>
        private bool hitRaycastTarget(Vector3 position)
        {
            if (!checkRaycastTargets)
            {
                return false;
            }
            
            PointerEventData eventData = new PointerEventData(EventSystem.current);
            eventData.position = position;
            
            List<RaycastResult> results = new List<RaycastResult>();
            EventSystem.current.RaycastAll(eventData, results);

            if (results.Count > 0)
            {
                foreach (var graphic in results)
                {
                    var image = graphic.gameObject.GetComponent<Image>();
                    if (image != null)
                    {
                        var freeze = graphic.gameObject.GetComponentInParent<WaitForInputRaycastTargetOverride>() != null;
                        return image.raycastTarget && !freeze;
                    }
                    var emptyImage = graphic.gameObject.GetComponent<EmptyImage>();
                    if (emptyImage != null)
                    {
                        var freeze = graphic.gameObject.GetComponentInParent<WaitForInputRaycastTargetOverride>() != null;
                        return emptyImage.raycastTarget && !freeze;
                    }
                }
            }

            return false;
        }
    }
}
