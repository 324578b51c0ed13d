/*
 * Base for hover effects on UI elements. With a mouse, entering starts a delay, and Update calls
 * initMoz once the delay has passed. It then calls updateMoz every frame until exit, click or drag
 * calls endMoz. When tap mode is on, touch input skips hover entirely: a tap toggles the effect,
 * and any touch ending closes it. All timing uses unscaled time, so a paused time scale does not
 * stall it.
 */
using UnityEngine;
using UnityEngine.EventSystems;

namespace iron.moz
{
	public abstract class BaseMoz : MonoBehaviour, IPointerEnterHandler, IPointerClickHandler, IPointerExitHandler, IBeginDragHandler, IEndDragHandler, IDragHandler
	{
		/// <summary>
		/// Seconds of hover before initMoz is called.
		/// </summary>
		[SerializeField] private float mozDelay = 0.3f;
		/// <summary>
		/// After a click the effect is closed and held off for this many seconds. Zero or less
		/// disables that reset.
		/// </summary>
		[SerializeField] private float clickResetDelay = 1f;
		[SerializeField] private bool mozOnTouchTap;

		private PointerEventData enterEventData;
		private PointerEventData tapEventData;
		private bool isPointerEntered;

		protected bool mozActive;
		protected float showMozTime;
		
		private bool isDragging;
		/// <summary>
		/// Set on the frame a tap starts the effect, so that tap's own touch ending is not counted
		/// as a closing tap. It is cleared at the end of Update, but only when Update gets past the
		/// drag check.
		/// </summary>
		private bool tappedMozStarted;

		public float ClickResetDelay
		{
			get { return clickResetDelay; }
		}

		private bool useTapToMoz
		{
			get { return Input.touchSupported && mozOnTouchTap; }
		}

		protected void OnDisable()
		{
			if (isPointerEntered)
			{
				// Passing null takes the non-touch path, because usedTouchScreen returns false for
				// null. This ends an active hover effect.
				OnPointerExit(null);
			}
			if (useTapToMoz && mozActive)
			{
				endTappedMoz();
			}
		}

		public void OnPointerEnter(PointerEventData eventData)
		{
			if (useTapToMoz && usedTouchScreen(eventData))
			{
				return;
			}
			
			isPointerEntered = true;
			// Example: entering at time 5 with mozDelay 0.3 lets Update start the effect from time
			// 5.3 onward.
			showMozTime = Time.unscaledTime + mozDelay;
			enterEventData = eventData;
		}

		protected void Update()
		{
			if (useTapToMoz && mozActive && !tappedMozStarted)
			{
				// check for tap
				bool anyTouchEnded = false;
				// Any touch reaching Ended closes a tapped effect.
				for (int ii = 0; ii < Input.touches.Length; ii++)
				{
					if (Input.GetTouch(ii).phase == TouchPhase.Ended)
					{
						anyTouchEnded = true;
						break;
					}
				}

				if (anyTouchEnded)
				{
					endTappedMoz();
				}
			}
			
			// While dragging, no hover effect starts or updates.
			if (isDragging)
			{
				return;
			}

			if (isPointerEntered)
			{
				if (!mozActive && Time.unscaledTime >= showMozTime)
				{
					mozActive = true;
					initMoz(enterEventData);
				}

				if (mozActive)
				{
					updateMoz();
				}
			}

			tappedMozStarted = false;
		}

		public virtual void OnPointerExit(PointerEventData eventData)
		{
			if (useTapToMoz && usedTouchScreen(eventData))
			{
				return;
			}
			
			if (mozActive)
			{
				endMoz(eventData);
			}
			enterEventData = null;
			isPointerEntered = false;
			mozActive = false;
		}

		public virtual void OnPointerClick(PointerEventData eventData)
		{
			if (useTapToMoz && usedTouchScreen(eventData))
			{
				// A tap opens the effect only when it is closed and no drag is running. In every
				// other case the tap closes it.
				if (!mozActive && !isDragging)
				{
					initTappedMoz(eventData);
				}
				else
				{
					endTappedMoz();
				}
				return;
			}
			
			// Because isPointerEntered stays true, Update restarts the effect once the new time
			// passes. Example: a click at time 5 with clickResetDelay 1 shows it again at time 6
			// if the pointer is still over the element.
			if (clickResetDelay > 0)
			{
				if (mozActive)
				{
					endMoz(eventData);
					mozActive = false;
				}
				showMozTime = Time.unscaledTime + clickResetDelay;
			}
		}
		
		public void OnBeginDrag(PointerEventData eventData)
		{
			// An active effect is closed when a drag begins. On the mouse path, the hover state is
			// also cleared, so the effect only returns after a new pointer enter.
			if (mozActive)
			{
				if (useTapToMoz && usedTouchScreen(eventData))
				{
					endTappedMoz();
				}
				else
				{
					endMoz(eventData);
					
					enterEventData = null;
					isPointerEntered = false;
					mozActive = false;
				}
			}
			
			isDragging = true;
		}

		public void OnDrag(PointerEventData eventData) {}

		public void OnEndDrag(PointerEventData eventData)
		{
			isDragging = false;
		}
		
		protected abstract void initMoz(PointerEventData eventData);

		protected abstract void updateMoz();

		protected abstract void endMoz(PointerEventData eventData);
		
		protected static void clampTransformToCanvas(RectTransform rectTransform)
		{
			Vector3 position = rectTransform.localPosition;
			RectTransform canvasTransform = (RectTransform)rectTransform.GetComponentInParent<Canvas>().transform;
			// These bounds keep the rect's scaled edges inside the parent Canvas rect. Example: a
			// canvas min x of -960 and a rect min x of -100 at scale 1 give a lowest x of -860.
			// Requires a Canvas above the transform.
			Vector3 minPosition = canvasTransform.rect.min - rectTransform.rect.min * rectTransform.localScale.x;
			Vector3 maxPosition = canvasTransform.rect.max - rectTransform.rect.max * rectTransform.localScale.y;

			position.x = Mathf.Clamp(rectTransform.localPosition.x, minPosition.x, maxPosition.x);
			position.y = Mathf.Clamp(rectTransform.localPosition.y, minPosition.y, maxPosition.y);

			rectTransform.localPosition = position;
		}
		
		protected static void clampTransformToCanvas3D(RectTransform transform)
		{
			Vector3[] worldCorners = new Vector3[4];
			// GetWorldCorners fills bottom-left, top-left, top-right and bottom-right, so index 0
			// is the lower-left corner and index 2 is the upper-right.
			transform.GetWorldCorners(worldCorners);

			Vector3 minPosition = Camera.main.WorldToViewportPoint(worldCorners[0]);
			Vector3 maxPosition = Camera.main.WorldToViewportPoint(worldCorners[2]);
			Vector3 viewportPosition = Camera.main.WorldToViewportPoint(transform.position);
			// Viewport space runs from 0 to 1. Example: a left edge at -0.1 moves the position
			// right by 0.1. Depth in z is kept, so ViewportToWorldPoint returns a point at the
			// same distance. Requires Camera.main.
			if (minPosition.x < 0)
			{
				viewportPosition.x -= minPosition.x;
			}
			else if (maxPosition.x > 1)
			{
				viewportPosition.x -= maxPosition.x - 1;
			}
			
			if (minPosition.y < 0)
			{
				viewportPosition.y -= minPosition.y;
			}
			else if (maxPosition.y > 1)
			{
				viewportPosition.y -= maxPosition.y - 1;
			}

			Vector3 worldPosition = Camera.main.ViewportToWorldPoint(viewportPosition);
			transform.position = worldPosition;
		}

		private void initTappedMoz(PointerEventData eventData)
		{
			mozActive = true;
			tapEventData = eventData;
			tappedMozStarted = true;
			initMoz(eventData);
		}
		private void endTappedMoz()
		{
			mozActive = false;
			// Ends with the event data saved when the tap started, then clears it.
			endMoz(tapEventData);
			tapEventData = null;
		}

		private bool usedTouchScreen(PointerEventData eventData)
		{
			// Mouse pointer ids are negative and touch ids are zero or more. A null event makes
			// the lifted comparison false, so null counts as not touch.
			return eventData?.pointerId >= 0;
		}
	}
}
