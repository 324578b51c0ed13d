/*
 * Shows the add-vassal context menu button only while the match being created has no expansions
 * enabled.
 */
using iron.match.components;
using UnityEngine;

namespace iron.match.create
{
    public class AddVassalContextMenuRenderer : VersionedSubscriber<CreateMatchDataComponent>
    {
        [SerializeField]
        private GameObject button;

        protected override void dirtyUpdate()
        {
            button.SetActive(model.NoExpansions);
        }
    }
}
