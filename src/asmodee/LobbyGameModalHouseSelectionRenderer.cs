/*
 * Toggles the house selection object from the game's player state and the details fetched through
 * GetOne.
 */
using solnerex.core.data.composition;

namespace iron.asmodee
{
    public class LobbyGameModalHouseSelectionRenderer : VersionedSubscriber<GamePlayersComponent>
    {
        [UnityEngine.SerializeField] private UnityEngine.GameObject houseSelection;

        protected override void dirtyUpdate()
        {
            GameDetailsComponent gameDetails = model.GetOne<GameDetailsComponent>();
            // Friend games hide it once the invitation is accepted; other games hide it once the
            // local player is in.
            bool shouldShow = gameDetails.IsFriendGame ? !model.HasLocalPlayerAcceptedInvitation() : !model.LocalPlayerInGame;
            houseSelection.SetActive(shouldShow && !gameDetails.InProgress && gameDetails.IsHouseSelectionEnabled);
        }
    }
}
