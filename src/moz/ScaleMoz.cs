using UnityEngine;
using UnityEngine.EventSystems;

namespace iron.moz {
  /// <summary>
  /// Enlarges this object by scaleFactor while the moz is shown and puts back the scale saved at
  /// init when it ends.
  /// </summary>
  public class ScaleMoz : BaseMoz {

    [SerializeField]
    private float scaleFactor = 2.0f;

    private Vector3 restoreScale;

    protected override void initMoz(PointerEventData eventData) {

      Transform curTransform = gameObject.transform;
      // Moving the object to the last sibling draws it above its siblings in UI order.
      curTransform.SetAsLastSibling();

      // Scale!
      restoreScale = curTransform.localScale;
      // The current scale is saved on every init; for example, a scale of 1 with factor 2 becomes
      // 2 and later returns to 1.
      curTransform.localScale = restoreScale * scaleFactor;
    }

    protected override void updateMoz() {
    }

    protected override void endMoz(PointerEventData eventData) {
       gameObject.transform.localScale = restoreScale;
    }

  }
}
