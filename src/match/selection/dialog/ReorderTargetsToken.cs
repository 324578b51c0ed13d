/*
 * Provides a draggable token that shows a house sprite and an optional hint image for the reorder
 * dialog. When a drag begins, the token either drags a clone of itself or drags itself. It turns
 * off raycasts on the dragged image and its first child so the pointer hits whatever is
 * underneath. It then tells the enclosing ReorderTargetsDialog, which narrows the hints, and
 * follows the pointer. The swap itself happens in the dialog's OnDrop. OnEndDrag only destroys the
 * clone, or puts the original token back where it was.
 */
using Canis.extensions;
using IronCanis.data;
using iron.match.renderers.player;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace iron.match.selection.dialog
{
    public class ReorderTargetsToken : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
    {
        public FamilyHouses House { get; private set; }

        [SerializeField]
        private HouseSpritePair[] houseSprites = null;
        [SerializeField]
        private bool cloneDrag = true;
        [SerializeField]
        private Image hint = null;

        private Image houseImage;
        private int startSiblingIndex;
        private Vector3 startDragPos;
        private RectTransform dragTransform;

        /// <summary>
        /// The Image is cached here on first use, and SetLocked depends on that cache, so SetHouse
        /// must be called first.
        /// </summary>
        public void SetHouse(FamilyHouses house)
        {
            if (houseImage == null)
            {
                houseImage = GetComponent<Image>();
            }
            // None hides the house image instead of looking up a sprite.
            if (house != FamilyHouses.None)
            {
                houseImage.sprite = HouseSpritePair.GetHouseSprite(houseSprites, house);
                houseImage.enabled = true;
            }
            else
            {
                houseImage.enabled = false;
            }
            this.House = house;
        }

        public void SetLocked(bool locked)
        {
            houseImage.raycastTarget = !locked;
        }

        public void SetHintColor(Color hintColor)
        {
            hint.color = hintColor;
        }

        public void SetHintEnabled(bool hintEnabled)
        {
            // The object is changed only when its state differs from the requested one.
            if (hint.gameObject.activeSelf != hintEnabled)
            {
                hint.gameObject.SetActive(hintEnabled);
            }
        }

        public void OnBeginDrag(PointerEventData eventData)
        {
            if (cloneDrag)
            {
                // The clone is placed under the grandparent rather than next to the original.
                dragTransform = Instantiate(gameObject, transform.parent.parent, false).transform as RectTransform;
                if (dragTransform != null)
                {
                    // With raycasts off on the clone and its first child, the drop raycast reaches
                    // the token underneath; the first child is assumed to hold an Image.
                    dragTransform.GetComponent<Image>().raycastTarget = false;
                    dragTransform.GetChild(0).GetComponent<Image>().raycastTarget = false;
                }
            }
            else
            {
                dragTransform = transform as RectTransform;
                houseImage.raycastTarget = false;
                dragTransform.GetChild(0).GetComponent<Image>().raycastTarget = false;
            }

            if (dragTransform != null)
            {
                // The position and sibling index are saved so OnEndDrag can put the token back.
                // Making it the last sibling draws it above the others.
                startDragPos = dragTransform.localPosition;
                startSiblingIndex = dragTransform.GetSiblingIndex();
                dragTransform.SetAsLastSibling();

                // Narrows the dialog's hints to this token's tie group.
                GetComponentInParent<ReorderTargetsDialog>().BeginDrag(this.House);

                // Calling OnDrag here moves the token to the pointer at once rather than on the
                // next pointer move.
                OnDrag(eventData);
            }
        }

        public void OnDrag(PointerEventData eventData)
        {
            // The screen point is projected onto the plane of the dragged rectangle; if the
            // projection fails, the token stays where it is.
            if (RectTransformUtility.ScreenPointToWorldPointInRectangle(dragTransform, eventData.position, eventData.pressEventCamera, out Vector3 globalMousePos))
            {
                dragTransform.position = globalMousePos;
            }
        }

        public void OnEndDrag(PointerEventData eventData)
        {
            if (dragTransform != null)
            {
                if (cloneDrag)
                {
                    // A clone exists only for the drag, so it is destroyed; the original token
                    // never moved.
                    Destroy(dragTransform.gameObject);
                }
                else
                {
                    dragTransform.localPosition = startDragPos;
                    dragTransform.SetSiblingIndex(startSiblingIndex);
                    houseImage.raycastTarget = true;
                }
            }
        }
    }
}
