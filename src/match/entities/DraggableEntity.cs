using iron.input;
using iron.match.selection;
using UnityEngine;
using UnityEngine.EventSystems;

namespace iron.match.entities
{
	/// <summary>
	/// A piece that can be dragged to make a selection. It either moves itself or draws an arrow
	/// from its start point.
	/// </summary>
	public class DraggableEntity : Subscriber<solnerex.core.match.EntityComponent>, IDraggableObject 
	{
        [SerializeField] private bool useDragArrow = false;
        [SerializeField] private float arrowOffsetY = 0.05f;
        private iron.match.ui.ArrowRenderer dragArrow;
        private Transform cachedTransform;
        private Vector3 startPos;
        private Vector3 currentRayPoint;
        private Camera dragCamera;
        private Plane plane;

        protected override void start()
        {
            cachedTransform = transform;
        }

        /// <summary>
        /// Returns true only if this entity was just selected or is already selected in the parent
        /// choice; otherwise the drag is refused.
        /// </summary>
        public bool StartDrag( Camera withCamera, PointerEventData eventData )
        {
            bool retVal = false;

            var selectionProvider = solnerex.core.Finder.FindOrThrow<SelectionProvider>();

            if( model != null )
            {
                ISelectEntities decisionChoice = selectionProvider.CurrentChoice as ISelectEntities;

                // do we have an active ISelectEntities?
                if(decisionChoice != null && decisionChoice.IsSelectable(model.EntityID) )
                {
                    decisionChoice.Select(model.EntityID);

                    // since this drag-drop is a selection like a click, we need to perform the same logic to advance the current choice as applies to auto-selections etc.
                    var multiSelectionFilter = solnerex.core.Finder.TryFind<solnerex.core.match.selection.filtering.IronSelectionFilter>();

                    // If the choice cannot advance and this is not a multi-selection, the select
                    // is undone, so a drag that ends nowhere leaves no stray selection.
                    if( selectionProvider.CurrentChoice.MayAdvance )
                    {
                        selectionProvider.CurrentOffer.Advance();
                    }
                    // the advance will have cleared any selections, and we wouldn't have dragged them if it couldn't be selected, so we unselect in the case that we are NOT a multi-selection to re-establish state
                    else if(multiSelectionFilter == null || !multiSelectionFilter.HasMultiFilteredSelections)
                    {
                        decisionChoice.Unselect(model.EntityID);
                    }

                    retVal = true;
                } 
                // if not, is it at least the same type of thing as the active selection?
                else if(selectionProvider.CurrentChoice?.Parent is ISelectEntities already)
                {
                    if(already.IsSelected(model.EntityID))
                    {
                        retVal = true;
                    }
                }

                if(retVal)
                {
                    dragCamera = withCamera;
                    startPos = transform.position;
                    // Dragging is projected onto the world plane y = 0.
                    plane = new Plane(Vector3.up, Vector3.zero);
                    if (useDragArrow)
                    {
                        dragArrow = GameObject.FindWithTag("Arrow").GetComponent<iron.match.ui.ArrowRenderer>();
                        // The arrow is lifted by arrowOffsetY, and its end point gets the same
                        // lift in UpdateDrag, so both ends sit above the board.
                        startPos.y += arrowOffsetY;
                        dragArrow.UpdatePositions(startPos, startPos);
                        dragArrow.ShowArrow();
                    }
               
                }
            }
            
            return retVal;
        }

        public void UpdateDrag(PointerEventData eventData)
        {
            // Needs dragCamera, so it depends on StartDrag having returned true first. If the ray
            // misses the plane, the last point is kept.
            Ray ray = dragCamera.ScreenPointToRay(eventData.position);
            if (plane.Raycast(ray, out float distance))
            {
                currentRayPoint = ray.GetPoint(distance);
                if (useDragArrow)
                {
                    dragArrow.UpdatePositions(startPos, currentRayPoint + new Vector3(0, arrowOffsetY, 0));
                }
                else
                {
                    cachedTransform.position = currentRayPoint;
                }
            }
        }

        /// <summary>
        /// The drop succeeds only when the object under the pointer maps to a selectable entity and
        /// the offer can advance. Any other drop cancels the offer and returns the piece to where
        /// it started.
        /// </summary>
        public void StopDrag(PointerEventData eventData)
        {
            var selectionProvider = solnerex.core.Finder.FindOrThrow<SelectionProvider>();
            var decisionChoice = selectionProvider.CurrentChoice as ISelectEntities;

            bool resetPosition = true;
            if(decisionChoice != null)
            {
                if(eventData.pointerCurrentRaycast.gameObject != null)
                {
                    var target = eventData.pointerCurrentRaycast.gameObject.GetComponentInParent<SubscriptionProvider>();
                    solnerex.core.match.EntityComponent entity;
                    // The extra true argument to IsSelectable marks this as the drop-target check,
                    // which is separate from the drag-source check in StartDrag.
                    if (target != null 
                        && target.Data.TryGetOne(out entity)
                        && decisionChoice.IsSelectable(entity.EntityID, true))
                    {
                        decisionChoice.Select(entity.EntityID);
                        // Stores the drop point so later steps can place things where the piece
                        // was released.
                        selectionProvider.StoreMetadata("SelectionInputPoint", currentRayPoint);
                        if (selectionProvider.CurrentOffer.MayAdvance)
                        {
                            selectionProvider.CurrentOffer.Advance();
                            resetPosition = false;
                        }

                    }
                }
            }

            var multiSelectionFilter = solnerex.core.Finder.TryFind<solnerex.core.match.selection.filtering.IronSelectionFilter>();

            // if we did not successfully select the card we are dragging to another valid spot like the playmat or discard pile,
            // and we do not have a filtered selection (which means it was originally selected)
            // then we cancel the decision
            if ( resetPosition 
                 && (multiSelectionFilter == null 
                     || (!multiSelectionFilter.HasFilteredSelections 
                         && !multiSelectionFilter.HasMultiFilteredSelections)))
            {
                if( selectionProvider.CurrentOffer != null && selectionProvider.CurrentOffer.MayCancel)
                {
                    selectionProvider.CurrentOffer.Cancel();
                }


                if (!useDragArrow)
                {
                    cachedTransform.position = startPos;
                }
            }

            if (useDragArrow == true)
            {
                dragArrow.HideArrow();
            }
        }
        
    }
}
