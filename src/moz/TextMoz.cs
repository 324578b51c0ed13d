using System.Collections;
using Asmodee.Foundation.Runtime.Runtime.Scripts.Scrolling;
using AsmodeeNet.Foundation;
using Canis.utils.localization;
using iron.attributes;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Vector2 = UnityEngine.Vector2;

namespace iron.moz {
  /// <summary>
  /// Shows a localized text tooltip. initMoz instantiates the prefab under the tagged 2D parent,
  /// fills in its text and starts a coroutine. The coroutine waits one frame for layout, then sizes
  /// the box to the rendered text, places it at the pointer in canvas units and clamps it to the
  /// canvas. endMoz stops that coroutine if it is still pending and destroys the instance.
  /// Subclasses can override adjustText.
  /// </summary>
  public class TextMoz : BaseMoz {

    [SerializeField]
    private RectTransform mozPrefab;

    [SerializeField]
    private Vector2 mozOffset = Vector2.zero;

    [SerializeField]
    private bool useOffsetXOnlyMobile;

    [SerializeField]
    private bool useOffsetYOnlyMobile;

    [SerializeField]
    private bool forceMozLocationOffset;

    [SerializeField]
    private string tooltip;

    public string Tooltip => tooltip;

    /// <summary>
    /// This component is optional; when present and its text is non-empty, that text replaces the
    /// tooltip key.
    /// </summary>
    private MultipleAttributeTextProvider attributeTextProvider;

    Transform mozParent;
    const string MozTag = "MozParent2D";

    TMP_Text text;

    RectTransform mozObject;

    Coroutine resizeRoutine;

    void Start() {
      mozParent = GameObject.FindWithTag(MozTag).transform;

      attributeTextProvider = GetComponent<MultipleAttributeTextProvider>();
    }

    protected override void initMoz(PointerEventData eventData) {
      if (mozParent == null) {
        mozParent = GameObject.FindWithTag(MozTag).transform;
      }

      mozObject = Instantiate(mozPrefab, mozParent);

      text = mozObject.GetComponentInChildren<TMP_Text>();
      adjustText();

      // The pointer position is captured here and passed to the coroutine, which uses it one frame
      // later.
      resizeRoutine = StartCoroutine(resizeInOneFrame(eventData.position));
    }

    IEnumerator resizeInOneFrame(Vector2 pos) {
      bool isMobile =
          CoreApplication.Instance.Preferences.InterfaceDisplayMode == AsmodeeNet.Foundation.Preferences.DisplayMode.Tablet ||
          CoreApplication.Instance.Preferences.Is4By3;

      // Hide the moz while its in flux.
      Vector3 originalScale = mozObject.transform.localScale;
      // A zero scale hides the box while its layout settles; the original scale is restored just
      // before clamping.
      mozObject.transform.localScale = Vector3.zero;

      // Wait until the rect transform component recalculates its rect
      yield return null;

      // The height is the rendered text height plus twice the top margin: 80 plus 2 × 10 gives
      // 100. The width is kept.
      Vector2 textSize = text.GetRenderedValues();
      mozObject.sizeDelta = new Vector2(
        mozObject.sizeDelta.x,
        textSize.y + (text.margin.y * 2f)
      );

      // On non-mobile with useOffsetXOnlyMobile set, both offsets become zero; otherwise mozOffset
      // applies.
      bool useOnlyXOffsetMobile = !isMobile && useOffsetXOnlyMobile;
      float offsetx = useOnlyXOffsetMobile ? 0.0f : mozOffset.x;
      float offsety = useOnlyXOffsetMobile ? 0.0f : mozOffset.y;

      // Get the location of the screen button relative to the viewport
      if (isMobile || forceMozLocationOffset) {
        var viewportPoint = Camera.main.ScreenToViewportPoint(pos);
        // A pointer in the right half gets pivot x 1, so the box extends leftward; otherwise it
        // gets pivot x 0.
        mozObject.pivot = viewportPoint.x > 0.5f ? new Vector2(1, mozObject.pivot.y) : new Vector2(0, mozObject.pivot.y);
      }

      var size = mozParent.GetComponentInParent<CanvasScaler>().referenceResolution;

      var screenObject = mozParent.GetComponentInParent<CanvasScaler>();
      // Pointer pixels are scaled to the reference resolution before the offset is added: with a
      // 1920 reference on a 960-pixel screen, x 300 plus offset 10 gives 610.
      mozObject.anchoredPosition =
          new Vector3(pos.x * (size.x / Screen.width) + offsetx,
                      pos.y * (size.y / Screen.height) + offsety, 0);

      mozObject.transform.localScale = originalScale;
      clampTransformToCanvas(mozObject);
    }

    protected override void updateMoz() {
    }

    protected override void endMoz(PointerEventData eventData) {
      // Stopping the coroutine keeps it from running against an instance destroyed before its
      // frame passed.
      if (resizeRoutine != null)
        StopCoroutine(resizeRoutine);

      if (mozObject != null) {
        Destroy(mozObject.gameObject);
      }

      text = null;
      mozObject = null;
      resizeRoutine = null;
    }

    /// <summary>
    /// This is called from initMoz right after text is found, so text is set here.
    /// </summary>
    protected virtual void adjustText() {
      if (attributeTextProvider != null) {
        text.text = string.IsNullOrEmpty(attributeTextProvider.LocalizedText)
          ? L.LT(tooltip)
          : attributeTextProvider.LocalizedText;
      } else {
        text.text = L.LT(tooltip);
      }
    }

    /// <summary>
    /// A new key takes effect on the next initMoz; a tooltip already shown keeps its text.
    /// </summary>
    public void SetTooltip(string locKey) => tooltip = locKey;
  }
}
