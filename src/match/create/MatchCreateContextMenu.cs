/*
 * Context menu for a player slot during match creation. Opening it for a slot gives the menu a
 * composition of clones of the slot data and the current match settings. When disabled, it fires
 * the configured event and hides the friend invite list.
 */
using UnityEngine;
using UnityEngine.Events;
using solnerex.core.data.composition;
using iron.match.create.components;
using iron.asmodee;
using iron.match.components;

namespace iron.match.create
{
    public class MatchCreateContextMenu : MonoBehaviour
    {
        [SerializeField]
        private UnityEvent onDisableEvent;
        [SerializeField]
        private SubscriptionProvider createMatchProvider;
        [SerializeField]
        private SubscriptionProvider contextMenuProvider;

        [SerializeField]
        private GameObject friendInviteList;

        private void OnDisable()
        {
            onDisableEvent?.Invoke();
            // The friend invite list is hidden each time the menu closes, so it starts hidden when
            // the menu next opens.
            friendInviteList?.SetActive(false);
        }

        public void SetPlayerData(PlayerSlotData playerSlotData)
        {
            // GetOne expects the create-match provider's data to contain a
            // CreateMatchDataComponent.
            CreateMatchDataComponent createMatchDataComponent = createMatchProvider.Data.GetOne<CreateMatchDataComponent>();
            contextMenuProvider.Data = new DataComposition(new solnerex.core.data.composition.DataComponent[] { playerSlotData.Clone(), createMatchDataComponent.Clone() });
        }
    }
}
