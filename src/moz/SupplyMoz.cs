/*
 * Turns the moz into a click toggle. Each click opens or closes it. While it is open, any new
 * mouse press or touch that lands on a raycast-target Image closes it. Pointer exit is overridden
 * to do nothing, so the moz stays open after the pointer leaves.
 */
using System.Collections.Generic;
using Asmodee.Framework.ScreenOrientationChange;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace iron.moz {
  public class SupplyMoz : ActivateMoz {

    new public void CloseMoz() {
      if (mozActive) {
        endMoz(null);
        mozActive = false;
      }
    }

    public override void OnPointerClick(PointerEventData eventData) {
      // When ClickResetDelay is zero or less, clicks are ignored. Each handled click sets
      // showMozTime to the current time plus the delay.
      if (ClickResetDelay > 0.0f) {
        if (mozActive) {
          endMoz(eventData);
          mozActive = false;
        } else {
          initMoz(eventData);
          mozActive = true;
        }

        showMozTime = Time.unscaledTime + ClickResetDelay;
      }
    }

    new protected void Update() {
      if (mozActive) {
        // The mouse is checked first, and a close returns at once, so touches in that frame are
        // not examined.
        if (Input.GetMouseButtonDown(0) && hitRaycastTarget(Input.mousePosition)) {
          endMoz(null);
          mozActive = false;

          return;
        }
        foreach (Touch touch in Input.touches) {
          if (touch.phase == TouchPhase.Began) {
            if (hitRaycastTarget(touch.position)) {
              endMoz(null);
              mozActive = false;

              return;
            }
          }
        }
      }
    }

    bool hitRaycastTarget(Vector3 position) {
      var p = new PointerEventData(EventSystem.current) {
        position = position
      };

      var hits = new List<RaycastResult>();
      EventSystem.current.RaycastAll(p, hits);

      if (hits.Count > 0) {
        // The loop returns on its first iteration, so only the first hit in the sorted raycast
        // list decides the result.
        foreach (var hit in hits) {
          Image image = hit.gameObject.GetComponent<Image>();
          return image != null && image.raycastTarget;
        }
      }

      return false;
    }

    public override void OnPointerExit(PointerEventData eventData) { }

  }
}
