/*
 * Shows the password object only for private games, re-evaluated from the game details on each
 * dirty update.
 */
using solnerex.core.data.composition;

namespace iron.asmodee
{
    public class LobbyGamePasswordVisibilityRenderer : VersionedSubscriber<GameDetailsComponent>
    {
        [UnityEngine.SerializeField] private UnityEngine.GameObject passwordObject;

        protected override void dirtyUpdate()
        {
            passwordObject.gameObject.SetActive(model.Private);
        }
    }
}
