/*
 * Draws one player slot in the create-match list and opens its menus. dirtyUpdate switches child
 * objects for the placeholder, AI-with-level, empty, human, vassal and friend states and decides
 * whether the house button shows. A click on the slot or its house button moves a menu to the
 * slot's position plus an offset, activates it, gives it the slot's data and marks this slot
 * active in the parent CreateGamePlayerList. Subclasses override showContextMenu and
 * showHouseContextMenu to present the menus another way.
 */
using Canis.utils.localization;
using iron.match.components;
using iron.match.create.components;
using UnityEngine;

namespace iron.match.create
{
    public class PlayerSlotRenderer : VersionedSubscriber<PlayerSlotData>
    {
        [SerializeField] private Vector3 contextMenuOffset = Vector3.zero;
        
        [SerializeField] private GameObject unfilledObject = null;

        [SerializeField] private GameObject aiObject = null;

        [SerializeField] private GameObject level1AiObject = null;

        [SerializeField] private GameObject level2AiObject = null;

        [SerializeField] private GameObject level3AiObject = null;

        [SerializeField] private GameObject vassalObject = null;

        [SerializeField] private GameObject addPlayerObject = null;

        [SerializeField] private GameObject playerObject = null;
        
        [SerializeField] private GameObject friendObject = null;

        [SerializeField] private MatchCreateContextMenu contextMenu = null;

        [SerializeField] private MatchCreateHouseContextMenu houseContextMenu = null;

        [SerializeField] private GameObject houseButton = null;

        /// <summary>
        /// Index passed to CreateGamePlayerList.SetActiveSlot when one of this slot's menus opens.
        /// </summary>
        [SerializeField] private int slotIndex = 0;

        private CreateGamePlayerList playerList = null;

        protected override void onEnable()
        {
            base.onEnable();
            // Looked up on each enable; dirtyUpdate and HouseClicked read IsOnlineGame from it, so
            // the slot must sit under a CreateGamePlayerList.
            playerList = GetComponentInParent<CreateGamePlayerList>();
        }

        protected override void dirtyUpdate()
        {
            unfilledObject.SetActive(model.PlayerPlaceholder);
            aiObject.SetActive(model.IsAI);

            if (model.IsAI)
            {
                // AI levels other than 1 to 3 show the AI object with no level marker, and for
                // non-AI slots the level objects keep their last state.
                level1AiObject.SetActive(model.AILevel == 1);
                level2AiObject.SetActive(model.AILevel == 2);
                level3AiObject.SetActive(model.AILevel == 3);
            }

            addPlayerObject.SetActive(model.Empty);
            playerObject.SetActive(!model.Empty && !model.IsAI && !model.IsFriend);
            vassalObject.SetActive(!model.Empty && model.IsVassal);
            friendObject.SetActive(!model.Empty && model.IsFriend);
            // Offline, only AI slots may pick a house; online, only the local player's slot may.
            houseButton.SetActive(!model.Empty && ((model.IsAI && !playerList.IsOnlineGame) || (playerList.IsOnlineGame && model.IsLocalPlayer)));
        }

        public void SlotClicked()
        {
            // The local player's own slot opens no player menu.
            if (!model.IsLocalPlayer)
            {
                showContextMenu();
            }
        }

        protected virtual void showContextMenu()
        {
            if (contextMenu != null)
            {
                contextMenu.transform.position = transform.position + contextMenuOffset;
                contextMenu.gameObject.SetActive(true);
                setContextMenuData();
            }
        }

        protected void setContextMenuData()
        {
            contextMenu.SetPlayerData(
                model.GetOne<global::iron.match.create.components.PlayerSlotData>());
            // Looks up the parent list again instead of using the cached playerList.
            GetComponentInParent<CreateGamePlayerList>().SetActiveSlot(slotIndex);
        }

        public void HouseClicked()
        {
            if (!model.IsLocalPlayer || playerList.IsOnlineGame)
            {
                // Refreshed before showing, so visibility and locks follow the current settings
                // each time the menu opens.
                houseContextMenu.RefreshAvailableHouses();
                showHouseContextMenu();
            }
        }

        protected virtual void showHouseContextMenu()
        {
            if (houseContextMenu != null)
            {
                houseContextMenu.transform.position = transform.position + contextMenuOffset;
                houseContextMenu.gameObject.SetActive(true);
                setHouseContextMenuData();
            }
        }

        protected void setHouseContextMenuData()
        {
            houseContextMenu.SetPlayerData(
                model.GetOne<global::iron.match.create.components.PlayerSlotData>());
            GetComponentInParent<CreateGamePlayerList>().SetActiveSlot(slotIndex);
        }
    }
}
