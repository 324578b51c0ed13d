/*
 * Bid track renderer for the wildling dialog that hides whenever the base renderer would, and also
 * whenever its player entity is marked as a vassal.
 */
using Canis.attributes;
using iron.match.renderers;
using IronCanis.data;
using IronCanis.data.attributes;
using UnityEngine;
using UnityEngine.UI;

namespace iron.match.selection.dialog
{
    public class WildlingBidOnTrackPlayerRenderer : BidOnTrackPlayerRenderer
    {
        protected override bool shouldBeHidden()
        {
            return base.shouldBeHidden() || playerEntity.GetAttribute(IronAttributes.IsVassal).Value == true;
        }
    }
}
