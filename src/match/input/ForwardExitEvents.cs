using UnityEngine;
using UnityEngine.EventSystems;
using IronCanis.data.command;
using solnerex.core.match.selection;
using Canis.utils.ids;
using Canis;
using solnerex.core.match;
using solnerex.core.commands;
using gamelib.match.commands;
using solnerex.core.match.selection.filtering;
using iron.match.entities;
using solnerex.core.draw.render;
using IronCanis.data;

namespace iron.match.input
{
    /// <summary>
    /// Ensures the pointer exit is forwarded to the parent IPointerExit.
    /// 
    /// We cannot add another handler of the parent is immediate parent is not desired.
    /// </summary>
    public class ForwardExitEvents : MonoBehaviour, IPointerExitHandler
    {
        //---------------------------------------------------------------------
        // IPointerExitHandler
        //---------------------------------------------------------------------

        public void OnPointerExit(PointerEventData eventData)
        {
            // The search starts from the parent, because GetComponentInParent on this transform
            // would find this handler itself and call it again forever.
            var providerTransform = transform.parent != null ? transform.parent.GetComponentInParent<IPointerExitHandler>() : null;
            // With no handler above, the exit is dropped silently.
            providerTransform?.OnPointerExit(eventData);
        }
    }
}
