/*
 * Spawns a popup prefab under the tagged 2D moz parent at the pointer, then orients it by display
 * mode and device orientation. It flips the pivot depending on which half of the screen the
 * pointer is in, clamps the popup to the canvas and hands it this object's subscription data.
 * endMoz destroys the instance.
 */
using AsmodeeNet.Foundation;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace iron.moz {
  public class StrategicViewAreaMoz : BaseMoz {

    [SerializeField]
    private SubscriptionProvider mozPrefab;

    [SerializeField]
    private Vector3 phoneRotation;

    [SerializeField]
    private Vector3 phonePortraitRotation;

    private SubscriptionProvider mozObject;
    private SubscriptionProvider regionDataProvider;

    Transform mozParent;
    const string MozTag = "MozParent2D";

    void Start() {
      regionDataProvider = GetComponent<SubscriptionProvider>();
      mozParent = GameObject.FindWithTag(MozTag).transform;
    }

    protected override void initMoz(PointerEventData eventData) {
      mozObject = Instantiate(mozPrefab, mozParent);

      Vector2 eventLocal = eventData.position;
      Vector3 viewportPoint = Camera.main.ScreenToViewportPoint(eventLocal);

      // In tablet mode with any orientation other than the two portrait cases, direction and
      // pivotX stay 0 and no rotation is applied.
      int direction = 0;
      float pivotX = 0.0f;
      if (CoreApplication.Instance.Preferences.InterfaceDisplayMode == AsmodeeNet.Foundation.Preferences.DisplayMode.Tablet) {
        if (Input.deviceOrientation == DeviceOrientation.PortraitUpsideDown) {
          viewportPoint.x = viewportPoint.x + direction * -0.1f;
          mozObject.transform.Rotate(phoneRotation);

          direction = viewportPoint.y > 0.5f ? 1 : -1;
          pivotX = direction < 0f ? 1f : 0.0f;
        } else if (Input.deviceOrientation == DeviceOrientation.Portrait) {
          mozObject.transform.Rotate(phonePortraitRotation);
          direction = viewportPoint.y > 0.5f ? -1 : 1;
          pivotX = direction < 0f ? 1f : 0.0f;
        }
      } else {
        // pc mode
        direction = viewportPoint.x > 0.5f ? 1 : -1;
        // For example, a pointer at viewport x 0.8 gives direction 1 and pivot x 1, so the popup
        // extends to the left of the pointer.
        pivotX = direction > 0 ? 1f : 0f;
      }

      // Screen pixels are scaled to the canvas reference resolution: a 1920-wide reference on a
      // 960-pixel screen maps pointer x 480 to anchored x 960.
      var size = mozParent.GetComponentInParent<CanvasScaler>().referenceResolution;
      // The pivot is changed on the first child, not on the instantiated root.
      RectTransform mozRectTransform = (RectTransform)mozObject.transform.GetChild(0);
      Vector2 newPivot = new Vector2(pivotX, mozRectTransform.pivot.y);
      mozRectTransform.pivot = newPivot;
      ((RectTransform)mozObject.transform).anchoredPosition =
          new Vector3(eventLocal.x * (size.x / Screen.width), eventLocal.y * (size.y / Screen.height), 0);

      clampTransformToCanvas((RectTransform)mozObject.transform);

      // The data is assigned only after the popup has been positioned and clamped.
      mozObject.Data = regionDataProvider.Data;
    }

    protected override void updateMoz() {
    }

    protected override void endMoz(PointerEventData eventData) {
      if (mozObject != null) {
        Destroy(mozObject.gameObject);
      }
      mozObject = null;
    }

  }
}
