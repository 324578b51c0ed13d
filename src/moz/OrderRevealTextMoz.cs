/*
 * Before showing the text tooltip, this fires the cutscene manager's "tooltip" signal when the
 * tooltip key matches one specific order key.
 */
using UnityEngine;
using UnityEngine.EventSystems;

namespace iron.moz {

  public class OrderRevealTextMoz : TextMoz {

    protected override void initMoz(PointerEventData eventData) {
      if (Tooltip == "tooltip.orders.ConsolidatePower") {
        solnerex.core.Finder.FindOrThrow<cutscenes.CutSceneManager>().FireSignal("tooltip");

      }
      base.initMoz(eventData);

    }
  }
}
