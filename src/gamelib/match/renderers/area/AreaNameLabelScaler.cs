/*
 * Scales an area name label linearly with camera zoom between a minimum and a maximum. Start picks
 * the pair for the Small interface display mode or the large one and records the current zoom.
 */
using AsmodeeNet.Foundation;
using AsmodeeNet.Foundation.Preferences;

using iron.camera;

using UnityEngine;

using solnerex.core;

namespace gamelib.match.renderers.area
{
	public class AreaNameLabelScaler : MonoBehaviour
	{
		[SerializeField] private float minScaleLargeInterface = 0.002f;
		[SerializeField] private float maxScaleLargeInterface = 0.003f;
		
		[SerializeField] private float minScaleSmallInterface = 0.003f;
		[SerializeField] private float maxScaleSmallInterface = 0.005f;

		private bool onScreen = true;
		private CameraControlProvider cameraController;
		private float cachedZoom;
		private float scaleMax;
		private float scaleMin;


		private void Start()
		{
			cameraController = Finder.FindOrThrow<CameraControlProvider>();
			scaleMax = CoreApplication.Instance.Preferences.InterfaceDisplayMode == DisplayMode.Small ? maxScaleSmallInterface : maxScaleLargeInterface;
			scaleMin = CoreApplication.Instance.Preferences.InterfaceDisplayMode == DisplayMode.Small ? minScaleSmallInterface : minScaleLargeInterface;
			// With the zoom recorded here, the label keeps its authored scale until the zoom first
			// changes.
			cachedZoom = cameraController.ZoomPercent;
		}

		private void Update()
		{
			// Zoom changes while the label is off-camera are not recorded, so the new scale is
			// applied once it comes back into view.
			if (cameraController.IsInCamera(transform, 0f) == false || cachedZoom == cameraController.ZoomPercent) return;

			cachedZoom = cameraController.ZoomPercent;
			// Linear interpolation by ZoomPercent. For example, on the large interface with min
			// 0.002 and max 0.003, a ZoomPercent of 0.5 gives 0.0025.
			float newScale = scaleMin + cachedZoom * (scaleMax - scaleMin);
			transform.localScale = new Vector3(newScale, newScale, newScale);
		}
	}
}
