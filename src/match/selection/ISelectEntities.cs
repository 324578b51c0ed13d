using Canis.utils;
using Canis.utils.ids;
using solnerex.core.match.selection;
using Networking.selection;
using System.Collections.Generic;

namespace iron.match.selection
{
    /// <summary>
    /// A selection node that selects and unselects single entities. IsSelectable checks the
    /// selection filter only when checkFilter is true. Failure feedback applies only through that
    /// filter path. ValidTargets lists the entities this node currently allows.
    /// </summary>
    public interface ISelectEntities : IVersionedModel, ISelectionNode
    {
        /// <summary>
        /// Select the entity.
        /// </summary>
        /// <param name="entityID"></param>
        void Select(EntityID entityID);

        /// <summary>
        /// Unselect the entity.
        /// </summary>
        /// <param name="entityID"></param>
        void Unselect(EntityID entityID);

        /// <summary>
        /// Validate whether the entity can be selected.
        /// </summary>
        /// <param name="entityID">The ID of the entity.</param>
        /// <param name="checkFilter">Whether the selection filter should be
        /// checked when validating.</param>
        /// <param name="invokeFailFeedback"></param>
        /// <returns>True if it can be selected, false otherwise.</returns>
        bool IsSelectable(EntityID entityID, bool checkFilter = false, bool invokeFailFeedback = false);

        /// <summary>
        /// Whether the specified entity is selected.
        /// </summary>
        /// <param name="entityID"></param>
        /// <returns></returns>
        bool IsSelected(EntityID entityID);

        /// <summary>
        /// If there are multiple forces present, get either Strong or Weak.
        /// </summary>
        /// <param name="entityID"></param>
        /// <returns></returns>
        TargetStrength GetTargetStrength(EntityID entityID);

        /// <summary>
        /// Get all the valid targets.
        /// </summary>
        /// <returns></returns>
        IEnumerable<EntityID> ValidTargets();
    }
}
