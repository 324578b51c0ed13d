/*
 * Shows a button that pans the camera to a card's objective areas. dirtyUpdate sets the button's
 * visibility. Event_PanToRegion can play a hide animation before panning. When a secondary list
 * exists, each pan alternates between the secondary and primary area lists.
 */
using solnerex.core;
using solnerex.core.match;
using iron.camera;
using System.Collections.Generic;
using IronCanis.data.attributes;
using UnityEngine;
using iron.match.selection;
using iron.match.entities;
using IronCanis.data;

namespace iron.match.renderers.objectives
{
    public class ObjectivePanRegionRenderer : VersionedSubscriber<EntityComponent>
    {
        [SerializeField] private bool hideValue = true;
        [SerializeField] private string hideParam = "Hide";
        [SerializeField] private GameObject button = null;
        [SerializeField] private float zOffset = 0f;
        [SerializeField] private bool hideOnPan = false;
        [SerializeField] private Animator animator = null;
        
        private bool useSecondaryRegions = false;

        protected override void dirtyUpdate()
        {
            // A null area list compares as false, so the button hides when no objective areas are
            // set.
            var hasObjective = model.GetAttribute(IronAttributes.AFFCObjectiveAreas).Value?.Count > 0;
            var selectionProvider = Finder.FindOrThrow<SelectionProvider>();
            // The button also stays hidden while the current selection choice is
            // "ChooseObjectiveToScore".
            var isInChooseObjectiveMode = selectionProvider.CurrentChoice?.Kind == "ChooseObjectiveToScore";
            button.SetActive(hasObjective && !isInChooseObjectiveMode);
        }

        public void Event_PanToRegion()
        {
            if (hideOnPan && animator != null)
            {
                animator.SetBool(hideParam, hideValue);
                // Invoke finds doPan by its name, so renaming that method breaks the delayed pan,
                // which starts 0.5 seconds after the hide flag is set.
                Invoke("doPan", 0.5f);
            }
            else
            {
                doPan();
            }
        }

        private void doPan()
        {
            var regionPos = getRegionTransformPanPosition();
            
            //  Find the Camera and set the new pan location
            var cam = Finder.FindOrThrow<CameraControlProvider>();
            cam.PanToLocation(regionPos, true);

            // Flipping the flag makes the next pan use the other list.
            useSecondaryRegions = !useSecondaryRegions;
        }

        private Vector3 getRegionTransformPanPosition()
        {
            var primary = model.GetAttribute(IronAttributes.AFFCObjectiveAreas).Value;
            var secondary = model.GetAttribute(IronAttributes.AFFCObjectiveAreas2).Value;
            // The secondary list is used while it is non-empty and the flag is false, so the first
            // pan goes to the secondary areas.
            IList<IronNodeIndex> indices = secondary != null && secondary.Count > 0 && !useSecondaryRegions ? secondary : primary;
            IList<Transform> transformCache = new List<Transform>(indices.Count);

            Vector3 center = Vector3.zero;
            var areaEntities = Finder.FindOrThrow<AreaEntities>();
            foreach (var index in indices)
            {
                var trans = areaEntities.GetAreaTransform(index);
                // Every area in the chosen list gets OnFocus as it is visited.
                trans.GetComponent<SelectionEntity>().OnFocus();
                center += trans.position;
                transformCache.Add(trans);
            }

            // The center is the mean of the area positions, so (0,0,0) and (4,2,0) give (2,1,0),
            // and zOffset is then added to z.
            center /= indices.Count;
            center.z += zOffset;
            
            return center;
        }
    }
}
