/*
 * Relays pointer clicks and drags on this collider to the scene's PlaymatPhysicsInput, and can
 * pass along the SubscriptionProvider found in its parents on click. When a drag begins on an
 * entity that the current entity choice does not allow, the drag is first handed to the playmat
 * through SetPlaymatDrag, before the usual begin-drag call.
 */
using solnerex.core;
using solnerex.core.match;
using solnerex.core.match.selection;
using iron.match.selection;
using UnityEngine;
using UnityEngine.EventSystems;

namespace iron.match.input {

    /// <summary>
    /// Used with a non-interactable collider to forward click events to PlaymatPhysicsInput
    /// </summary>
    public class ForwardClickEventsToPlaymatPhysicsInput : MonoBehaviour, IPointerClickHandler, IBeginDragHandler, IDragHandler, IEndDragHandler {
        [SerializeField]
        private bool passProviderToPlaymatPhysics;

        private PlaymatPhysicsInput playmatPhysicsInput;
        private SubscriptionProvider entityIDProvider;

        /// <summary>
        /// FindOrThrow throws if no PlaymatPhysicsInput exists. The parent provider may be absent,
        /// and OnBeginDrag checks it for null.
        /// </summary>
        private void Start() {
            playmatPhysicsInput = Finder.FindOrThrow<PlaymatPhysicsInput>();
            entityIDProvider = GetComponentInParent<SubscriptionProvider>();
        }

        public void OnPointerClick(PointerEventData eventData) {
            // When passProviderToPlaymatPhysics is off, null is passed in place of the provider.
            playmatPhysicsInput.OnPointerClick(eventData, passProviderToPlaymatPhysics ? entityIDProvider : null);
        }

        public void OnBeginDrag(PointerEventData eventData) {
            if (entityIDProvider != null) {
                // When the current choice is not an ISelectEntities, or it accepts this entity,
                // only the ordinary OnBeginDrag below runs.
                if (Finder.FindOrThrow<iron.match.selection.SelectionProvider>().CurrentChoice is iron.match.selection.ISelectEntities selection && !selection.IsSelectable(entityIDProvider.Data.GetOne<EntityComponent>().EntityID, false, false)) {
                    playmatPhysicsInput.SetPlaymatDrag(eventData);
                }
            }

            playmatPhysicsInput.OnBeginDrag(eventData);
        }

        public void OnDrag(PointerEventData eventData) {
            playmatPhysicsInput.OnDrag(eventData);
        }

        public void OnEndDrag(PointerEventData eventData) {
            playmatPhysicsInput.OnEndDrag(eventData);
        }
    }
}
