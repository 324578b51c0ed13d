/*
 * Lets a hand card be hovered, dragged toward a drop collider, and either left there for selection
 * or eased back to where it started. Pointer enter and exit record the resting position and lift
 * the card along its tilted up axis or lower it again. The drag handlers move the card on a
 * camera-facing plane and tilt it toward draggedOutRotation, the trigger callbacks set inDropZone
 * and the animator hints, and Update runs the per-frame movement. WasSelected reports true only
 * once a drag has ended inside the drop zone, so callers poll it after the drag completes. Both
 * the drag start and the trigger exit consult the current selection filter to decide whether the
 * card is a valid pick.
 */
using solnerex.core;
using solnerex.core.match.selection;
using solnerex.core.match.selection.filtering;
using solnerex.core.utilities;
using iron.match.commands;
using iron.match.remderers.cards.models;
using iron.match.selection;
using UnityEngine;
using UnityEngine.EventSystems;

namespace iron.match.input {
    /// <summary>
    /// Simple card object with a collier that fires an event when implicitly selected. 
    /// NOTE: This is a bit of a hack, since it expects users of this card to call "WasSelected" AFTER the actual selection command is selected
    ///       Which is slightly dirty two phase commit scheme.
    /// </summary>
    public class DraggableCard : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler, IBeginDragHandler, IDragHandler, IEndDragHandler, ISelectableCard {
        /// <summary>
        /// Distance from startPosition over which the drag tilt blends linearly; with 0.5, a card
        /// 0.25 away is tilted halfway to draggedOutRotation.
        /// </summary>
        [SerializeField]
        private float maxDragRotateDistance = 0.5f;

        /// <summary>
        /// The position revert uses MoveTowards, so its value is a speed in units per second. The
        /// rotation revert uses Lerp with speed × deltaTime as the fraction, so it slows as it
        /// nears the target.
        /// </summary>
        [SerializeField]
        private float revertPositionLerpSpeed = 3f;
        [SerializeField]
        private float revertRotationLerpSpeed = 10f;

        /// <summary>
        /// Height of the hover lift along localUp. The speed below is used both to lift the card
        /// and to lower it.
        /// </summary>
        [SerializeField]
        private float bumpDistance = 0.05f;
        [SerializeField]
        private float bumpSpeed = 0.7f;

        /// <summary>
        /// By default the pointer's viewport X is clamped to [0.3, 0.7] and Y is capped at 0.45, so
        /// the card stops following the pointer outside that region. Y has no lower bound.
        /// </summary>
        [SerializeField]
        private float minViewportDragX = 0.3f;
        [SerializeField]
        private float maxViewportDragX = 0.7f;
        [SerializeField]
        private float maxViewportDragY = 0.45f;

        /// <summary>
        /// Euler angles the card tilts toward while dragged away. They are applied to
        /// transform.rotation, so they are world-space angles.
        /// </summary>
        [SerializeField]
        private Vector3 draggedOutRotation;

        /// <summary>
        /// Only this collider counts as the drop zone in the trigger callbacks.
        /// </summary>
        [SerializeField]
        private Collider dropCollider;

        private Animator cardAnimator;
        /// <summary>
        /// Resting pose. The position is captured on pointer enter and the rotation on drag start,
        /// and both are the targets for lowering and reverting.
        /// </summary>
        private Vector3 startPosition;
        private Quaternion startRotation;

        private Transform mainCameraTransform;

        private bool inDropZone;

        /// <summary>
        /// The card's up direction after rotating only by its local Z angle, so the hover lift
        /// follows a card that is fanned in the hand. X and Y rotation are ignored.
        /// </summary>
        private Vector3 localUp => Quaternion.AngleAxis(transform.localEulerAngles.z, Vector3.forward) * Vector3.up;

        private void Awake() {
            cardAnimator = GetComponent<Animator>();
            // Camera.main is looked up once, and OnDrag builds its plane facing this camera.
            mainCameraTransform = Camera.main.transform;
            // Animator bools survive disable and enable, which is why OnEnable resets the two hint
            // flags itself.
            cardAnimator.keepAnimatorControllerStateOnDisable = true;
        }

        /// <summary>
        /// Each enable clears the drop-zone, bump and hide flags, while isDragging and lerpToStart
        /// keep their values.
        /// </summary>
        private void OnEnable() {
            inDropZone = false;
            bumpCard = false;
            hideCard = false;

            cardAnimator.SetBool(HintFullCard, false);
            cardAnimator.SetBool(HintTarget, false);
        }

        private void Update() {
            // The revert ends only when position and rotation match the start. MoveTowards reaches
            // its target exactly, and Quaternion equality compares approximately.
            if (lerpToStart) {

                Vector3 newPos = Vector3.MoveTowards(transform.localPosition, startPosition, revertPositionLerpSpeed * Time.deltaTime);
                transform.localPosition = newPos;
                transform.rotation = Quaternion.Lerp(transform.rotation, startRotation, revertRotationLerpSpeed * Time.deltaTime);

                if (transform.localPosition == startPosition && transform.rotation == startRotation) {
                    lerpToStart = false;
                }
            }

            // Bump and hide never run in the same frame, and bump takes priority. Both move only
            // localPosition.
            if (bumpCard) {
                transform.localPosition = Vector3.MoveTowards(transform.localPosition, bumpDestination, bumpSpeed * Time.deltaTime);

                if (transform.localPosition == bumpDestination) {
                    bumpCard = false;
                }

            } else if (hideCard) {

                transform.localPosition = Vector3.MoveTowards(transform.localPosition, startPosition, bumpSpeed * Time.deltaTime);

                if (transform.localPosition == startPosition) {
                    hideCard = false;
                }

            }
        }

        /// <summary>
        /// Entering the drop collider during a drag shows the full-card and target hints and marks
        /// the card as droppable.
        /// </summary>
        private void OnTriggerEnter(Collider other) {
            if (other == dropCollider && isDragging) {
                cardAnimator.SetBool(HintFullCard, true);
                cardAnimator.SetBool(HintTarget, true);
                inDropZone = true;
            }
        }

        /// <summary>
        /// The full-card hint stays on only while a filtered selection is active and this card
        /// passes it. The target hint and the drop flag are always cleared.
        /// </summary>
        private void OnTriggerExit(Collider other) {
            if (other == dropCollider && isDragging) {
                if (!Finder.FindOrThrow<IronSelectionFilter>().HasFilteredSelections || !isFilteredValid()) {
                    cardAnimator.SetBool(HintFullCard, false);
                }

                cardAnimator.SetBool(HintTarget, false);
                inDropZone = false;
            }
        }

        private static int HintFullCard = Animator.StringToHash("HintFullCard");
        private static int HintTarget = Animator.StringToHash("HintTarget");

        public GameObject CardObject {
            get {
                return gameObject;
            }
        }

        public bool IsSelectable { get; set; } = true;

        /// <summary>
        /// Not reset on read. After a drop inside the zone it stays true until the next drag
        /// starts, the card leaves the collider, or OnEnable runs.
        /// </summary>
        public bool WasSelected() {
            return !isDragging && inDropZone;
        }

        private bool isDragging;
        private Vector3 bumpDestination;
        private bool bumpCard;
        private bool hideCard;
        private bool lerpToStart;

        /// <summary>
        /// Ignored while dragging, reverting or unselectable. If the card is rotated 90° about Z,
        /// localUp is (-1, 0, 0), so with bumpDistance 0.05 the destination is 0.05 to the left of
        /// the recorded position.
        /// </summary>
        public void OnPointerEnter(PointerEventData eventData) {
            if (isDragging || lerpToStart || !IsSelectable) {
                return;
            }

            startPosition = transform.localPosition;
            bumpDestination = startPosition + localUp * bumpDistance;
            bumpCard = true;
            hideCard = false;
        }

        /// <summary>
        /// Lowers the card back to the position recorded on enter.
        /// </summary>
        public void OnPointerExit(PointerEventData eventData) {
            if (isDragging || lerpToStart || !IsSelectable) {
                return;
            }

            hideCard = true;
            bumpCard = false;
        }

        private static int ERROR_HASH = Animator.StringToHash("Error");
        /// <summary>
        /// If a filtered selection is active and this card fails it, the Error bool is set and
        /// isDragging stays false, so OnDrag and OnEndDrag return early. startPosition is not
        /// refreshed here; it comes from the last pointer enter.
        /// </summary>
        public void OnBeginDrag(PointerEventData eventData) {

            if (Finder.FindOrThrow<IronSelectionFilter>().HasFilteredSelections && !isFilteredValid()) {
                cardAnimator.SetBool(ERROR_HASH, true);
                return;
            }

            if (!IsSelectable){
                return;
            }

            startRotation = transform.rotation;

            isDragging = true;
            bumpCard = hideCard = false;
        }

        /// <summary>
        /// Returns true only when a parent SubscriptionProvider holds an EntityComponent and the
        /// current choice is an ISelectEntities that accepts that entity's ID. Any missing piece
        /// gives false.
        /// </summary>
        private bool isFilteredValid() {
            var entitySelection = CardObject.GetComponentInParent<SubscriptionProvider>();
            if (entitySelection != null && entitySelection.Data.TryGetOne(out solnerex.core.match.EntityComponent entityComponent)) {
                var selectionProvider = Finder.FindOrThrow<SelectionProvider>();
                if (selectionProvider.CurrentChoice is ISelectEntities selection && selection.IsSelectable(entityComponent.EntityID, true, true)) {
                    return true;
                }
            }

            return false;
        }

        public void OnDrag(PointerEventData eventData) {
            if (!isDragging || !IsSelectable) {
                return;
            }

            // The plane faces the camera and passes through the card's current world position, so
            // the card keeps its depth along the view direction while following the pointer.
            Plane plane = new Plane(-mainCameraTransform.forward, transform.position);

            Vector3 viewportPos = eventData.pressEventCamera.ScreenToViewportPoint(eventData.position);

            // Clamp viewport position to create some rubber-band style clamping
            viewportPos.x = Mathf.Clamp(viewportPos.x, minViewportDragX, maxViewportDragX);
            if (viewportPos.y > maxViewportDragY) {
                viewportPos.y = maxViewportDragY;
            }

            // The clamped viewport point is cast back through the camera that received the press.
            // If the ray misses the plane, the position stays unchanged.
            Ray ray = eventData.pressEventCamera.ViewportPointToRay(viewportPos);

            float distance;
            if (plane.Raycast(ray, out distance)) {
                transform.position = ray.GetPoint(distance);
            }

            // The tilt fraction grows with distance from startPosition and is capped at 1. For
            // example, with maxDragRotateDistance 0.5 a distance of 0.2 gives 0.4 of the way to
            // draggedOutRotation.
            float percent = Mathf.Clamp((Vector3.Distance(transform.position, startPosition) / maxDragRotateDistance), 0f, 1f);
            Quaternion slerpRotation = Quaternion.Lerp(startRotation, Quaternion.Euler(draggedOutRotation), percent);
            transform.rotation = slerpRotation;
        }

        /// <summary>
        /// A drop outside the zone starts the revert in Update. A drop inside leaves the card in
        /// place so that WasSelected can report it.
        /// </summary>
        public void OnEndDrag(PointerEventData eventData) {
            if (!isDragging || !IsSelectable) {
                return;
            }

            isDragging = false;
            if (!inDropZone) {
                lerpToStart = true;
            }
        }
    }
}
