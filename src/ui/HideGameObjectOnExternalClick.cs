    /*
     * Deactivates its own GameObject when a press lands on UI outside it. Each frame, Update asks
     * receivedExternalInput, which takes a newly begun touch or, failing that, a left mouse press.
     * It raycasts that screen point through the current EventSystem and keeps the first hit
     * carrying an Image. The object hides only when that Image is neither this object nor one of
     * its descendants; presses that hit no Image leave it shown.
     */
    using System.Collections.Generic;
    using UnityEngine;
    using UnityEngine.EventSystems;
    using UnityEngine.UI;

    namespace iron.ui
    {
        public class HideGameObjectOnExternalClick : MonoBehaviour
        {
            void Update()
            {
                if (gameObject.activeSelf)
                {
                    if (receivedExternalInput())
                    {
                        gameObject.SetActive(false);
                    }
                }
            }

            private bool receivedExternalInput()
            {
                Transform transformOfTouch = null;

                if (Input.touchSupported)
                {
                    // When several touches begin in one frame, each overwrites the previous
                    // result, so only the last begun touch decides.
                    for(int touchIndex = 0; touchIndex < Input.touches.Length; ++touchIndex)
                    {
                        Touch touch = Input.GetTouch(touchIndex);
                        if(touch.phase == TouchPhase.Began)
                        {
                            transformOfTouch = getTransformForInput(touch.position);
                        }
                    }
                }

                // The mouse is read only when no touch resolved to an Image, so a touch hit takes
                // precedence over a mouse press in the same frame.
                if(transformOfTouch == null && Input.GetMouseButtonDown(0))
                {
                    transformOfTouch = getTransformForInput(Input.mousePosition);
                }

                //Plane clicked cannot be parented to this game object
                return transformOfTouch != null && !transformOfTouch.IsChildOf(transform);
            }

            private Transform getTransformForInput(Vector3 position)
            {
                PointerEventData clickData = new PointerEventData(EventSystem.current) { position = position };
                List<RaycastResult> raysastResults = new List<RaycastResult>();
                EventSystem.current.RaycastAll(clickData, raysastResults);

                if(raysastResults.Count > 0)
                {
                    // Hits are walked in the order RaycastAll returns them; hits without an Image
                    // are skipped rather than ending the search.
                    foreach(RaycastResult raycastResult in raysastResults)
                    {
                        Image raycastImage = raycastResult.gameObject.GetComponent<Image>();
                        if(raycastImage != null)
                        {
                            return raycastImage.transform;
                        }
                    }
                }

                return null;
            }
        }
    }
