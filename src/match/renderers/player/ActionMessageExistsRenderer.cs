/*
 * When enabled, copies the ConfirmSelectionButton's Showing state onto each listed object. Later
 * changes are not followed until the component is enabled again, and FindOrThrow throws if no such
 * button can be found.
 */
using solnerex.core;
using UnityEngine;

using iron.match.ui;

namespace iron.match.renderers.player
{
    public class ActionMessageExistsRenderer : MonoBehaviour
    {
        [SerializeField]
        private GameObject[] actionMessageExistsObjects;
        
        private void OnEnable()
        {
            var confirmButton = Finder.FindOrThrow<ConfirmSelectionButton>();

            foreach (var actionMessageExistsObject in actionMessageExistsObjects)
            {
                actionMessageExistsObject.SetActive(confirmButton.Showing);
            }
        }
    }
}
