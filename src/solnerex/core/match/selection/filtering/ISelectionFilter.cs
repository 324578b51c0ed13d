using System.Collections.Generic;
using Canis.utils.ids;
using solnerex.core.data.composition;
using UnityEngine;

namespace solnerex.core.match.selection.filtering
{
    /// <summary>
    /// Order of use: Reload once when selection starts, then CheckValid for candidates. Failure
    /// callbacks queued during validation fire only through CheckFailed. ForceSelect lets the next
    /// given entity pass. The int overloads take an index within the entity's reducer rather than
    /// an EntityID. The collection overload should pass only if every entity passes, and an empty
    /// collection has no entity that fails.
    /// </summary>
    public interface ISelectionFilter
    {
        /// <summary>
        /// Whether the filter has any filtered selections currently loaded.
        /// </summary>
        bool HasFilteredSelections { get; }

        /// <summary>
        /// Re-load the filter for this frame from the cartridge and selection
        /// root. Should be called once at the first stage of selection.
        /// </summary>
        /// <param name="cartridge">The attribute data mapper for the current
        /// game state.</param>
        /// <param name="root">The entity that is directly controlling user
        /// entity selection.</param>
        void Reload(AttributeDataComponent cartridge, ISelectionRoot root);

        /// <summary>
        /// Validate whether or not an entity selection should be allowed.
        /// </summary>
        /// <param name="selected">The ID of the entity the user selected.
        /// </param>
        /// <param name="explicitly">Whether or not this was the final
        /// selection. Hint behaviors in some UIs are triggered by moving over
        /// an entity, without wanting to commit the selection.</param>
        /// <param name="current">The selection node that triggered the
        /// validation request.</param>
        /// <param name="invokeFailFeedback">If true it will automatically call
        /// CheckFailed with
        /// the invokeFail flag set to true.  Only used when 'explicitly' is
        /// false.</param>
        /// <returns>Whether or not the selection is allowed.</returns>
        bool CheckValid(EntityID selected, bool explicitly = false,
            ISelectionNode current = null,
            bool invokeFailFeedback = false);

        /// <summary>
        /// Validate whether or not an entity selection should be allowed.
        /// </summary>
        /// <param name="selected">The index of the entity within its reducer
        /// the user selected.</param>
        /// <param name="explicitly">Whether or not this was the final
        /// selection. Hint behaviors in some UIs are triggered by moving over
        /// an entity, without wanting to commit the selection.</param>
        /// <param name="current">The selection node that triggered the
        /// validation request.</param>
        /// <param name="invokeFailFeedback">If true it will automatically call
        /// CheckFailed with
        /// the invokeFail flag set to true.  Only used when 'explicitly' is
        /// false.</param>
        /// <returns>Whether or not the selection is allowed.</returns>
        bool CheckValid(int selected, bool explicitly = false, ISelectionNode current = null,
            bool invokeFailFeedback = false);

        /// <summary>
        /// Validate whether or not entity selections should be allowed.
        /// </summary>
        /// <param name="selected">An enumerable collection of entity IDs that
        /// the user selected.</param>
        /// <param name="explicitly">Whether or not this was the final
        /// selection. Hint behaviors in some UIs are triggered by moving over
        /// an entity, without wanting to commit the selection.</param>
        /// <param name="current">The selection node that triggered the
        /// validation request.</param>
        /// <param name="invokeFailFeedback">If true it will automatically call
        /// CheckFailed with
        /// the invokeFail flag set to true.  Only used when 'explicitly' is
        /// false.</param>
        /// <returns>Whether or not the selections are allowed, which should
        /// only return true when all selections are allowed.</returns>
        bool CheckValid(IEnumerable<EntityID> selected, bool explicitly = false,
            ISelectionNode current = null,
            bool invokeFailFeedback = false);


        /// <summary>
        /// Invoke the failure callbacks previously queued during validation.
        /// </summary>
        /// <param name="invokeFail"></param>
        void CheckFailed(bool invokeFail);

        /// <summary>
        /// Forcibly allow the next specified EntityID.
        /// </summary>
        /// <param name="forceSelected"></param>
        void ForceSelect(EntityID forceSelected);
        /// <summary>
        /// Index-based form of ForceSelect, matching the int overload of CheckValid.
        /// </summary>
        void ForceSelect(int forceSelected);
    }
}
