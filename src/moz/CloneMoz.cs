using UnityEngine;
using UnityEngine.EventSystems;

namespace iron.moz {
  /// <summary>
  /// Shows an enlarged copy of this object (or of the override) under the tagged 2D or 3D tooltip
  /// parent, destroying it when the tooltip ends.
  /// </summary>
  public class CloneMoz : BaseMoz {

    [SerializeField]
    private float scaleFactor = 1.25f;

    [SerializeField]
    private bool resetRotation;

    [SerializeField]
    private bool is3D;

    [SerializeField]
    private Vector3 cloneOffset = Vector3.zero;

    // an optional parameter to control if the offset is applied to the local position or world position of the clone
    [SerializeField]
    private bool localPositionOffset;

    // an optional parameter to assign a different target object rather than this list
    [SerializeField]
    private GameObject mozObjectOverride;

    // a parameter used to convert the local position to a 2d position in a different parent
    [SerializeField]
    private bool force2DPosition;

    const string MozParent2DTag = "MozParent2D";
    const string MozParent3DTag = "MozParent3D";

    string mozTag => is3D ? MozParent3DTag : MozParent2DTag;

    Transform mozParent;
    GameObject mozClone;

    void Start() {
      mozParent = GameObject.FindWithTag(mozTag).transform;
    }

    protected override void initMoz(PointerEventData eventData) {
      // Only one clone is kept; a second start tears down the previous one first so it is not
      // leaked.
      if (mozClone != null) {
        endMoz(eventData);
      }
      // Start may not have run yet, so the parent is looked up again on demand.
      if (mozParent == null) {
        mozParent = GameObject.FindWithTag(mozTag).transform;
      }

      GameObject target = mozObjectOverride != null ? mozObjectOverride : gameObject;

      mozClone = Instantiate(target, mozParent, true);
      // When the copy also carries this component, disabling it keeps the clone from opening
      // tooltips of its own.
      var cloneMoz = mozClone.GetComponent<BaseMoz>();
      if (cloneMoz != null) {
        cloneMoz.enabled = false;
      }

      if (force2DPosition) {
        // The screen point comes from this object, not the override, so the clone sits over
        // whatever was hovered.
        var screenPoint = Camera.main.WorldToScreenPoint(gameObject.transform.position);
        RectTransform moz2DRectTransform = mozClone.GetComponent<RectTransform>();

        Vector2 screenLocalPoint;
        RectTransformUtility.ScreenPointToLocalPointInRectangle(
          (RectTransform)mozParent, screenPoint, null, out screenLocalPoint);
        moz2DRectTransform.anchoredPosition = screenLocalPoint;
      }

      if (resetRotation) {
        mozClone.transform.localRotation = Quaternion.identity;
      }

      if (localPositionOffset) {
        mozClone.transform.localPosition += cloneOffset;
      } else {
        mozClone.transform.position += cloneOffset;
      }

      // Scale is set, not multiplied: the default 1.25 gives (1.25, 1.25, 1.25) whatever the
      // source's own scale was.
      mozClone.transform.localScale = new Vector3(scaleFactor, scaleFactor, scaleFactor);

      if (is3D) {
        clampTransformToCanvas3D((RectTransform)mozClone.transform);
      } else {
        clampTransformToCanvas((RectTransform)mozClone.transform);
      }

      // Clone the character animator's data (if present)
      var characterAnimator = mozClone.GetComponent<SubscriptionProvider>();
      if (characterAnimator != null) {
        // Assumes the source has a SubscriptionProvider whenever the clone does, which holds when
        // no override is set.
        characterAnimator.Data = gameObject.GetComponent<SubscriptionProvider>().Data;
      }
    }

    protected override void updateMoz() {
    }

    protected override void endMoz(PointerEventData eventData) {
      if (mozClone != null) {
        Destroy(mozClone);
        mozClone = null;
      }
    }

  }
}
