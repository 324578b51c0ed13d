/*
 * Input interceptor that turns on hinting for every area and port listed in AreaEntities while it
 * is active. It records the entity of each intercepted click and turns hinting off again when
 * interception ends.
 */
using Canis.utils.ids;
using solnerex.core;
using solnerex.core.match;
using iron.match.entities;
using iron.match.selection;

namespace iron.match.input
{
    public class RegionSelectionInterceptor : IInputInterceptor
    {
        public EntityID SelectedEntityID => selectedEntityID;
        private EntityID selectedEntityID = EntityID.Empty;

        public void StartInterception()
        {
            AreaEntities areaEntities = Finder.FindOrThrow<AreaEntities>();
            foreach (BaseEntity area in areaEntities.AllAreaEntities)
            {
                // The ?. skips list entries without an AreaSelectionEntity.
                area.GetComponent<AreaSelectionEntity>()?.SetHintingOverride(true);
            }
        }
        
        public void ProcessInput(EntityComponent entityComponent)
        {
            // Each call overwrites the previous value, so only the last click is kept. The ID
            // stays Empty until a click arrives.
            selectedEntityID = entityComponent.EntityID;
        }
        
        public void EndInterception()
        {
            AreaEntities areaEntities = Finder.FindOrThrow<AreaEntities>();
            foreach (BaseEntity area in areaEntities.AllAreaEntities)
            {
                area.GetComponent<AreaSelectionEntity>()?.SetHintingOverride(false);
            }
        }

    }
}
