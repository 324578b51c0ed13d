/*
 * Lets the player pan the camera by dragging the playmat. init binds the playmat entity to the
 * SubscriptionProvider and finds the match. UpdateDrag moves the camera by each pointer delta
 * projected onto the ground plane. StopDrag keeps the last delta as a velocity. Update then eases
 * that velocity toward zero with SmoothDamp, giving inertia while the camera is not already
 * panning.
 */
using iron.camera;
using UnityEngine;
using UnityEngine.EventSystems;

namespace iron.match.entities
{
	public class PlaymatEntity : BaseEntity, iron.input.IDraggableObject
	{
		[SerializeField] private float endDragSmoothTime = 0.25f;
		[SerializeField] private CameraControlProvider cameraControlProvider = null;

	    /// <summary>
	    /// Horizontal plane through the origin (y = 0) onto which screen deltas are projected.
	    /// </summary>
	    private readonly Plane dragPlane = new Plane(Vector3.up, Vector3.zero);

		private Vector2 endDragPosition;
		private Vector2 endDragVelocity;
		private Vector2 endDragDamp;

		private IronBaseMatch match;

		protected override void init( IronMatchData matchData)
		{
			if(cameraControlProvider == null)
			{
				cameraControlProvider = solnerex.core.Finder.FindOrThrow<CameraControlProvider>();

				if(cameraControlProvider == null)
				{
					Debug.LogError("Missing CameraControlProvider, dragging the Playmat will not be possible!", this);
				}
			}

			GetComponent<SubscriptionProvider>().Data = matchData.AnimationEntities.Playmat;

		    match = solnerex.core.Finder.FindOrThrow<IronBaseMatch>();
		}

		public bool StartDrag(Camera withCamera, PointerEventData eventData)
		{
			// Auto-panning stays on only in tutorial matches.
			cameraControlProvider.AutoPan = match.IsTutorial;
			endDragPosition = Vector2.zero;
			endDragVelocity = Vector2.zero;

			return true;
		}

		public void UpdateDrag(PointerEventData eventData)
		{
			// Negative pointer ids are mouse buttons in Unity's event system. Touch drags pan only
			// with exactly one finger down, so multi-finger gestures don't move the camera here.
			if (eventData.pointerId < 0 || Input.touchCount == 1)
			{
				// position minus delta is the pointer's previous position, so the camera moves by
				// this frame's drag.
				cameraControlProvider.TranslateScreenDelta(eventData.position - eventData.delta, eventData.position, dragPlane);
			}
		}

		public void StopDrag(PointerEventData eventData)
		{
			endDragPosition = eventData.position;
			endDragVelocity = eventData.delta;
			endDragDamp = Vector2.zero;
		}

		private void Update()
		{
			if(endDragVelocity != Vector2.zero && !cameraControlProvider.Panning)
			{
				endDragVelocity = Vector2.SmoothDamp(endDragVelocity, Vector2.zero, ref endDragDamp,
					endDragSmoothTime);
				// Each frame applies the decaying velocity from the release point. A larger
				// endDragSmoothTime makes the glide last longer.
				cameraControlProvider.TranslateScreenDelta(endDragPosition, endDragPosition + endDragVelocity, dragPlane);
			}
		}
	}
}
