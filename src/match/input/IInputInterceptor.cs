/*
 * Contract for intercepting entity input between StartInterception and EndInterception, exposing
 * the currently selected entity ID.
 */
using solnerex.core.match;
using Canis.utils.ids;

namespace iron.match.input
{
    public interface IInputInterceptor
    {
        EntityID SelectedEntityID { get; }

        void StartInterception();
        void ProcessInput(EntityComponent entityComponent);
        void EndInterception();
    }
}
