/*
 * Drives a board camera. Each frame it applies keyboard panning, then pinch or scroll and key zoom
 * and fullscreen edge panning. It then smooths zoomPercent toward targetZoomPercent while tilting
 * between minCameraAngle and maxCameraAngle, and finally eases toward a pan target or follow
 * target. Zoom is a 0–1 fraction of the camera-bounds height, and each position change is clamped
 * to those bounds. Translate and TranslateScreenDelta cancel pending pans and follows, while
 * PanToLocation and FollowTarget queue smoothed moves unless AutoPan is off.
 */
using System.Linq;
using solnerex.core;
using solnerex.core.log;
using solnerex.lotus;
using solnerex.user;
using iron.input;
using iron.match.input;
using iron.match.ui;
using iron.prefs;
using iron.util;
using Cinemachine;
using lotus;
using UnityEngine;

namespace iron.camera
{
  public class CameraControlProvider : MonoBehaviour
  {
    [SerializeField]
    private float minCameraAngle = 35f;

    [SerializeField]
    private float maxCameraAngle = 65f;

    [SerializeField]
    private float zoomSpeed = 1f;

    [SerializeField]
    private float pinchZoomAdjust = 10f;

    [SerializeField]
    private float zoomSmoothTime = 0.5f;

    [SerializeField]
    private float indirectControlPanSpeed = 5f;

    [SerializeField]
    private float edgePanTolerance = 0.01f;

    [SerializeField]
    private float edgePanDelay = 0.15f;

    [SerializeField]
    private float edgePanSpeed = 5f;

    [SerializeField]
    private int startingZoomLevel = 1;
    /// <summary>
    /// Index into zoomLevels; Awake sets it to startingZoomLevel, and each scroll or key step moves
    /// it by one.
    /// </summary>
    private int currentZoomLevel = 1;

    /// <summary>
    /// When false, FollowTarget and unforced PanToLocation calls return early, and an off-screen
    /// follow target starts no movement.
    /// </summary>
    public bool AutoPan = true;

    private PlaymatPhysicsInput playmatPhysicsInput;
    
    /// <summary>
    /// Ground plane at y = 0, used to find the playmat point under the screen centre.
    /// </summary>
    Plane raycastPlane = new Plane(Vector3.up, Vector3.zero);

    public CinemachineBrain Brain => brain;
    public CinemachineVirtualCamera MainVCam => mainVCam;
    public CinemachineVirtualCamera PanVCam => panVCam;
    public Animator DollyCartPanAnimator => dollyCartPanAnimator;
    public Vector3 CurrentPosition => cachedTransform.position;
    /// <summary>
    /// True while a pan target is pending or a follow move is under way.
    /// </summary>
    public bool Panning => panTarget.HasValue || doFollowMovement;
    public float TargetZoomPercent => targetZoomPercent;

    public float ZoomPercent => zoomPercent;
    public bool IsPinchZooming => Input.touchSupported && Input.touchCount > 1;

    [SerializeField]
    private CinemachineBrain brain;
    [SerializeField]
    private CinemachineVirtualCamera mainVCam;
    [SerializeField]
    private CinemachineVirtualCamera panVCam;
    [SerializeField]
    private Animator dollyCartPanAnimator;

    [SerializeField]
    private Camera targetCamera;

    [SerializeField]
    private BoxCollider cameraBoundsCollider;

    /// <summary>
    /// Zoom fractions, one per level; zooming in lowers the index and zooming out raises it.
    /// </summary>
    [SerializeField]
    private float[] zoomLevels;

    [SerializeField]
    private KeyCode[] zoomInKeys;

    [SerializeField]
    private KeyCode[] zoomOutKeys;

    /// <summary>
    /// Set by a level step and cleared once zoom is within 0.01 of the target with no touches;
    /// while it is set, further scroll and key zoom input is ignored.
    /// </summary>
    private bool isZooming;

    private Bounds cameraBounds;
    private Transform cachedTransform;

    private Plane worldPlane;

    /// <summary>
    /// zoomVelocity is the SmoothDamp state carried between frames for the zoom smoothing.
    /// </summary>
    private float zoomPercent, targetZoomPercent, zoomVelocity;

    /// <summary>
    /// SmoothDamp velocity shared by pan and follow moves; it is reset to zero when a pan starts or
    /// a follow is cleared.
    /// </summary>
    private Vector3 panDamp;
    private Vector3? panTarget;

    /// <summary>
    /// Camera pitch in degrees; zoom rotates the camera only by the difference from this value.
    /// </summary>
    private float currentAngle;

    private float zoomToFitTime;
    /// <summary>
    /// Set by ZoomToBringInView so the next zoom uses zoomToFitTime instead of zoomSmoothTime;
    /// cleared once zoom reaches its target.
    /// </summary>
    private bool zoomingToFitView;

    private float edgePanTimer;
    /// <summary>
    /// Once true, later PanToLocation calls keep the existing targetZoomPercent.
    /// </summary>
    private bool hasSetTargetZoom;
    
    private Transform followTarget;
    /// <summary>
    /// followActive keeps the target after it has been centred, and doFollowMovement marks a
    /// re-centring move in progress.
    /// </summary>
    private bool followActive;
    private bool doFollowMovement;
    /// <summary>
    /// Blocks keyboard panning and scroll or key zoom, but not pinch zoom or edge panning.
    /// </summary>
    public bool BlockKeyAndZoom;

    private float halfScreenWidth => Screen.width * 0.5f;
    private float halfScreenHeight => Screen.height * 0.5f;

    /// <summary>
    /// Recreated whenever the keyboard layout preference changes.
    /// </summary>
    private IKeyboardCameraInput keyboardCameraInput;
    
    private void Awake()
    {
      cachedTransform = targetCamera.transform;
      // Without a bounds collider, the bounds are effectively unlimited.
      cameraBounds = cameraBoundsCollider != null
        ? cameraBoundsCollider.bounds
        : new Bounds(Vector3.zero, new Vector3(float.MaxValue, float.MaxValue, float.MaxValue));

      worldPlane = new Plane(Vector3.up, Vector3.zero);
      
      // find out where are we currently inside the defined zoom range
      zoomPercent = (cachedTransform.localPosition.y - cameraBounds.min.y) / (cameraBounds.max.y - cameraBounds.min.y);

      this.currentZoomLevel = startingZoomLevel;
      
      // useZoomLevels returns true, so the starting level's fraction becomes the target and Update
      // zooms toward it.
      if (useZoomLevels())
      {
        targetZoomPercent = zoomLevels[currentZoomLevel];
      }
      else
      {
        targetZoomPercent = zoomPercent;
      }

      // Pitch follows zoom linearly: with angles 35–65 and zoomPercent 0.25, the start angle is
      // 42.5.
      currentAngle = (minCameraAngle + ((maxCameraAngle - minCameraAngle) * zoomPercent));
    }

    private void Start()
    {
      playmatPhysicsInput = Finder.FindOrThrow<PlaymatPhysicsInput>();
    }

    private bool useZoomLevels()
    {
      return true;
    }

    public Vector3 GetCameraCenterOnPlaymat()
    {
      Ray ray = targetCamera.ViewportPointToRay(new Vector3(0.5f, 0.5f));

      float enter;
      raycastPlane.Raycast(ray, out enter);
      return ray.GetPoint(enter);
    }

    /// <summary>
    /// Example: target 0.5, current 0.47 and tolerance 0.05 give true.
    /// </summary>
    public bool WithinZoomTolerance(float tolerance)
    {
      return Mathf.Abs(this.targetZoomPercent - this.zoomPercent) < tolerance;
    }

    /// <summary>
    /// Drags the board under the finger. The camera moves by the plane offset from the end hit to
    /// the start hit, so the ground point under the start position ends up under the end position.
    /// </summary>
    public void TranslateScreenDelta(Vector3 startPosition, Vector3 endPosition, Plane plane)
    {
      Ray rayStart = targetCamera.ScreenPointToRay(startPosition);
      Ray rayEnd = targetCamera.ScreenPointToRay(endPosition);

      //Figure out where your finger is on the plane
      Vector3 p1 = Vector3.zero;

      float enter;
      if (plane.Raycast(rayStart, out enter)) 
      {
        p1 = rayStart.GetPoint(enter);
      }
      
      float enter2;
      // p1 stays zero when the start ray misses the plane, which skips the move.
      if (p1 != Vector3.zero && plane.Raycast(rayEnd, out enter2))
      {
        Vector3 move = p1 - rayEnd.GetPoint(enter2);

        cachedTransform.Translate(move, Space.World);
        cachedTransform.position = snapVectorToBounds(cachedTransform.position);
      }

      // Manual drags cancel smoothed pan and follow so that neither pulls the camera away
      // afterwards.
      ClearPan();
      ClearFollowTarget();
    }

    /// <summary>
    /// Moves by a world-space delta and clamps to bounds; keyboard and edge panning go through
    /// here, which also cancels pan and follow.
    /// </summary>
    public void Translate(Vector3 deltaPos)
    {
      cachedTransform.Translate(deltaPos, Space.World);
      cachedTransform.position = snapVectorToBounds(cachedTransform.position);
      ClearPan();
      ClearFollowTarget();
    }

    public void PanToLocation(Vector3 worldPos, bool force = false)
    {
      // force bypasses the AutoPan setting.
      if (!AutoPan && !force)
      {
        return;
      }
      
      panTarget = worldPos;
      // Each new pan starts its smoothing from rest.
      panDamp = Vector3.zero;
      ClearFollowTarget();

      // Perform initial Zoom adjust - Locks in whether we adjust Zoom or not so it remains stable over a whole Pan distance.
      if (!hasSetTargetZoom && useZoomLevels())
      {
        targetZoomPercent = zoomLevels[currentZoomLevel];
        hasSetTargetZoom = true;
      }
    }

    public void ClearPan()
    {
      panTarget = null;
    }
    
    /// <summary>
    /// Only records the target; Update starts moving once the target leaves the inner screen area.
    /// </summary>
    public void FollowTarget(Transform target)
    {
      if (!AutoPan)
      {
        return;
      }
      
      followActive = true;
      this.followTarget = target;
      this.doFollowMovement = false;
    }

    /// <summary>
    /// The target itself is kept, and it is dropped the next time a follow move finishes centring
    /// it.
    /// </summary>
    public void UnfollowTarget()
    {
      followActive = false;
    }

    public void ClearFollowTarget()
    {
      followTarget = null;
      doFollowMovement = false;
      panDamp = Vector3.zero;
    }

    private void Update()
    {
      updateKeyboardCameraInput();
      // While the pan virtual camera is live, only zoomPercent is refreshed from the current
      // height, so later smoothing starts from the real height.
      if (CinemachineCore.Instance.IsLive(panVCam)) 
      { 
        zoomPercent = (cachedTransform.localPosition.y - cameraBounds.min.y) / (cameraBounds.max.y - cameraBounds.min.y);
        return;
      }
      
      // keyboard panning
      var inputForKeyboard = new Vector3(keyboardCameraInput.XValue, 0, keyboardCameraInput.ZValue);
      // Normalizing keeps diagonal speed equal to straight speed.
      if (!BlockKeyAndZoom && inputForKeyboard.sqrMagnitude > 0)
      {
        Translate(Time.deltaTime * indirectControlPanSpeed * inputForKeyboard.normalized);
      }

      // Pinch zoom needs exactly two touches; otherwise mouse, keys and edge panning are handled.
      if (Input.touchCount == 2)
      {
        Touch touchZero = Input.GetTouch(0);
        Touch touchOne = Input.GetTouch(1);

        // both fingers are down
        if ((touchZero.phase == TouchPhase.Began || touchZero.phase == TouchPhase.Moved) && (touchOne.phase == TouchPhase.Began || touchOne.phase == TouchPhase.Moved))
        {
          // Scales screen height squared by dpi/72, with a dpi of 0 treated as 72; for example,
          // height 1000 at 144 dpi gives 2,000,000.
          float averageScreenDPI = (Screen.height * Screen.height) / (72.0f / (Mathf.Approximately(Screen.dpi, 0) ? 72.0f : Screen.dpi));

          Vector2 touchZeroPrevPos = touchZero.position - touchZero.deltaPosition;
          Vector2 touchOnePrevPos = touchOne.position - touchOne.deltaPosition;

          float prevTouchDeltaMag = (touchZeroPrevPos - touchOnePrevPos).sqrMagnitude;
          float touchDeltaMag = (touchZero.position - touchOne.position).sqrMagnitude;

          // Spreading the fingers makes the new squared distance larger, which lowers the target;
          // a change of -20000 over 2,000,000 with adjust 10 lowers it by 0.1.
          targetZoomPercent = Mathf.Clamp01(zoomPercent + ((prevTouchDeltaMag - touchDeltaMag) / averageScreenDPI) * pinchZoomAdjust);
        }
      }
      else
      {
        if (!isZooming && !BlockKeyAndZoom)
        {
          float scroll = Input.GetAxis("Zoom");
          if (scroll > 0)
          {
            zoomInToNextLevel();
            // Scrolling in also force-closes the StrategicView.
            Finder.FindOrThrow<StrategicView>().ForceClose();
          }
          else if (scroll < 0)
          {
            zoomOutToNextLevel();
          }

          // Keys step the zoom on release, once per key press.
          foreach (var zoomInKey in zoomInKeys)
          {
            if (Input.GetKeyUp(zoomInKey))
            {
              zoomInToNextLevel();
            }
          }

          foreach (var zoomOutKey in zoomOutKeys)
          {
            if (Input.GetKeyUp(zoomOutKey))
            {
              zoomOutToNextLevel();
            }
          }
        }

        Vector3 mousePosInViewportSpace = targetCamera.ScreenToViewportPoint(Input.mousePosition);

        bool edgePanning = false;

        // only process edge panning when the app is in fullscreen mode
        if (Screen.fullScreen)
        {
          if (isMousePositionOnEdge(mousePosInViewportSpace.x) || isMousePositionOnEdge(mousePosInViewportSpace.y))
          {
            // The mouse must stay at an edge for edgePanDelay seconds first; while it waits, the
            // return skips the rest of Update, including zoom smoothing and panning.
            if (edgePanTimer < edgePanDelay)
            {
              edgePanTimer += Time.deltaTime;
              return;
            }

            // get a vector from the center of the screen to the mouse position
            float x = (Input.mousePosition.x - halfScreenWidth) / halfScreenWidth;
            float z = (Input.mousePosition.y - halfScreenHeight) / halfScreenHeight;
            var edgeCamInput = new Vector3(x, 0, z);
            Translate(Time.deltaTime * edgeCamInput.normalized * edgePanSpeed);
            edgePanning = true;
          }
        }

        // Leaving the edge restarts the delay.
        if (!edgePanning)
        {
          edgePanTimer = 0;
        }
      }

      if (!Mathf.Approximately(zoomPercent, targetZoomPercent))
      {
        float time = zoomingToFitView ? zoomToFitTime : zoomSmoothTime;

        // After smoothing, the camera pivots around the ground point under the screen centre by
        // the pitch change, then moves along its forward axis to the height that zoomPercent
        // implies.
        zoomPercent = Mathf.Clamp01(Mathf.SmoothDamp(zoomPercent, targetZoomPercent, ref zoomVelocity, time));
        Ray ray = targetCamera.ViewportPointToRay(new Vector3(0.5f, 0.5f));

        float enter;
        if (worldPlane.Raycast(ray, out enter))
        {
          float range = maxCameraAngle-minCameraAngle;

          float newAngle = Mathf.Clamp(minCameraAngle + (range * zoomPercent), minCameraAngle, maxCameraAngle);

          cachedTransform.RotateAround(ray.GetPoint(enter), Vector3.right, newAngle - currentAngle);
          
          // Reading the pitch back from the transform makes the next frame's delta use the actual
          // angle.
          currentAngle = cachedTransform.eulerAngles.x;

          // by rotating the camera we may have wound up off the playmat.
          // make sure we get back on it.
          cachedTransform.position = snapVectorToBounds(cachedTransform.position);
          
          //Need to raycast again because we moved the camera by rotating and it messes up any perspective if we didn't move (miscalculates the zoom destination)
          ray = targetCamera.ViewportPointToRay(new Vector3(0.5f, 0.5f));
          if (worldPlane.Raycast(ray, out enter))
          {
            // Find our new Y pos based off our current zoom percent and its relation to the Y min/max.
            // do the same for our minimum and then compare how far away one is from the other to determine how far foward/backwards we have to move 
            // since our rotation disrupts our direct world distance to world position shift.
            float yRange = cameraBounds.max.y - cameraBounds.min.y;
            
            float newYPos = cameraBounds.min.y + (yRange * zoomPercent);

            // The fraction of the current height to drop: at y 20 with target y 15 it is 0.25, so
            // the camera moves a quarter of the hit distance forward, and a negative value moves
            // it back.
            float distForBack = 1f - (newYPos / cachedTransform.position.y);

            cachedTransform.position = snapVectorToBounds(cachedTransform.position + ((enter * distForBack) * cachedTransform.forward));
          }
        }
      }
      else
      {
        zoomingToFitView = false;
      }

      // Zooming counts as finished within 0.01 of the target, and only when no fingers are down.
      if (Mathf.Abs(targetZoomPercent - zoomPercent) < 0.01f && Input.touchCount == 0)
      {
        isZooming = false;
      }

      // Pan
      if (panTarget.HasValue)
      {
        Ray ray = targetCamera.ViewportPointToRay(new Vector3(0.5f, 0.5f));

        float enter;
        if (worldPlane.Raycast(ray, out enter))
        {
          Vector3 vCurrent = cachedTransform.position;
          // The camera target is panTarget plus the camera's offset from its centre hit, so
          // panTarget ends up under the screen centre; the pan ends once within 0.1 units.
          Vector3 vNormTarget = snapVectorToBounds(panTarget.Value + (vCurrent - ray.GetPoint(enter)));

          cachedTransform.position = Vector3.SmoothDamp(vCurrent, vNormTarget, ref panDamp, 0.5f);
          var offset = vNormTarget - cachedTransform.position;
          if (offset.sqrMagnitude < 0.01f)
          {
            panTarget = null;
          }
        }
      }
      else if (followTarget != null)
      {
        // Make sure our target is always on the screen - an object such as a band could get moved off by us panning which would result in a potential endless camera chase
        // by telling it to start a systematic pan to re-center with the object if it is off screen.
        if (!IsInCamera(followTarget))
        {
          // Takes the AutoPan value, so with AutoPan off an off-screen target starts no movement.
          doFollowMovement = AutoPan;
        }

        if (doFollowMovement)
        {
          Vector3 centerPoint = GetCameraCenterOnPlaymat();
          Vector3 distanceFromCamera = followTarget.position - centerPoint;

          Vector3 vCurrent = targetCamera.transform.position;
          Vector3 vNormTarget = snapVectorToBounds(vCurrent + distanceFromCamera);
          // A max speed of 5 caps follow movement, which pan movement does not have.
          targetCamera.transform.position = Vector3.SmoothDamp(vCurrent, vNormTarget, ref panDamp, 0.5f, 5f);

          if ((vNormTarget - targetCamera.transform.position).sqrMagnitude < 0.01f)
          {
            doFollowMovement = false;

            // stop following the target after the target is in view without interacting with the board.
            if (!followActive)
            {
              ClearFollowTarget();
            }
          }
        }
      }
    }

    private void updateKeyboardCameraInput()
    {
      if (keyboardCameraInput == null || keyboardCameraInput.Layout != Prefs.KeyboardLayout.Get())
      {
        keyboardCameraInput = KeyboardCameraInputFactory.Create(Prefs.KeyboardLayout.Get());
      }
    }

    /// <summary>
    /// Uses Camera.main; with tolerance 0.25, only the middle half of the viewport on each axis
    /// counts as in view.
    /// </summary>
    public bool IsInCamera(Transform target, float tolerance = 0.25f)
    {
      var pointInScreen = UnityEngine.Camera.main.WorldToViewportPoint(target.position);

      // out of vertical bounds
      if (pointInScreen.y < tolerance || pointInScreen.y > 1.0f - tolerance)
      {
        return false;
      }

      // out of horizontal bounds
      if (pointInScreen.x < tolerance || pointInScreen.x > 1.0f - tolerance)
      {
        return false;
      }

      return true;
    }

    /// <summary>
    /// Steps one level up and stops at the last index; with 3 levels, level 2 stays at 2.
    /// </summary>
    private void zoomOutToNextLevel()
    {
      isZooming = true;
      int level = Mathf.Min(currentZoomLevel + 1, zoomLevels.Length - 1);
      if (level < zoomLevels.Length)
      {
        targetZoomPercent = zoomLevels[level];
      }

      currentZoomLevel = level;
    }

    /// <summary>
    /// Steps one level down and stops at index 0.
    /// </summary>
    private void zoomInToNextLevel()
    {
      isZooming = true;
      int level = Mathf.Max(currentZoomLevel - 1, 0);
      targetZoomPercent = zoomLevels[level];

      currentZoomLevel = level;
    }

    /// <summary>
    /// A viewport value within edgePanTolerance of either side counts, so 0.01 means below 0.01 or
    /// above 0.99; a mouse outside the window or the screen never counts.
    /// </summary>
    private bool isMousePositionOnEdge(float value)
    {
      // the mouse is out of the game window 
      if (value < 0 || value > 1.0f)
      {
        return false;
      }

      Vector3 mousePosInScreenSpace = Input.mousePosition;
      // the mouse is out of the screen
      if (mousePosInScreenSpace.x < 0 || mousePosInScreenSpace.x > Screen.width ||
          mousePosInScreenSpace.y < 0 || mousePosInScreenSpace.y > Screen.height)
      {
        return false;
      }

      return value < edgePanTolerance || value > 1 - edgePanTolerance;
    }

    private Vector3 snapVectorToBounds(Vector3 camVector)
    {
      return VectorUtil.Clamp(camVector, cameraBounds.min, cameraBounds.max);
    }

    /// <summary>
    /// Picks a zoom distance from center that fits farthestPosition, clamped to 8–20, then takes
    /// the point that far back along the main camera's view. It converts that point's height to a
    /// zoom fraction and pans to center, which is skipped when AutoPan is off.
    /// </summary>
    public void ZoomToBringInView(Vector3 center, Vector3 farthestPosition)
    {
      // 0.017453292f == Mathf.Deg2Rad
      const float zoomCutoffLowBoundary = 8;
      const float zoomCutoffHighBoundary = 20;

      Vector3 distance = farthestPosition - center;
      float farthestDistance = Mathf.Abs(Vector3.Dot(Vector3.forward, distance.normalized));
      float aspect = (float)Screen.width / Screen.height;

      var fovInRad = 0.017453292f * Camera.main.fieldOfView * 0.5f;
      // Example: farthestDistance 1, distance 12, aspect 1.6 and a 30° half-angle (tan ≈ 0.577)
      // give (1 + 6) / 1.6 / 0.577 ≈ 7.6, which is clamped up to 8.
      float zoom = Mathf.Clamp((farthestDistance + distance.magnitude * 0.5f) / aspect / Mathf.Tan(fovInRad), zoomCutoffLowBoundary, zoomCutoffHighBoundary);

      var ray = new Ray(center, Camera.main.transform.forward * -1);
      Vector3 targetZoomRange = ray.GetPoint(zoom);
      var targetRange = new Vector3(targetZoomRange.x, targetZoomRange.y, targetZoomRange.z);
      float newTargetZoomPercent = (targetRange.y - cameraBounds.min.y) / (cameraBounds.max.y - cameraBounds.min.y);
      targetZoomPercent = Mathf.Clamp01(newTargetZoomPercent);
      // The duration scales with the height change at 0.15 s per unit, so a 10-unit change takes
      // 1.5 s.
      zoomToFitTime = (Mathf.Abs(cachedTransform.localPosition.y - targetRange.y)) * .15f;
      zoomingToFitView = true;
      PanToLocation(center);
    }
  }
}
