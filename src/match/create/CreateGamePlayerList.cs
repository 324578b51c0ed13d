/*
 * Manages a fixed pool of player slot views for match creation. Slots 0 to currentPlayerCount-1
 * hold the host, AIs, vassals, friends or placeholders. While there is room, the slot at
 * currentPlayerCount is shown empty as the add slot, and higher slots are hidden. Add methods
 * either overwrite the active slot or append. RemoveSlot shifts the data of later slots down a
 * place, while the slot GameObjects stay where they are. Expansion flags from the model set the
 * min and max player counts, houses are kept in step with the house context menu, and Configure
 * turns the final layout into match option strings.
 */
using System.Collections.Generic;
using System.Linq;
using AsmodeeNet.Foundation;
using Canis.achievements;
using com.daysofwonder;
using solnerex.core;
using gamelib.match.create;
using iron.match.components;
using iron.match.create.components;
using IronCanis.data;
using UnityEngine;
using Debug = UnityEngine.Debug;

namespace iron.match.create
{
    public class CreateGamePlayerList : VersionedSubscriber<CreateMatchDataComponent>, IConfigureMatchOptions
    {
        /// <summary>
        /// Fixed pool of slot views; index 0 is always the host. Only the Data objects move between
        /// entries, never the GameObjects.
        /// </summary>
        [SerializeField]
        private SubscriptionProvider[] playerSlots;

        [SerializeField]
        private MatchCreateHouseContextMenu houseContextMenu;

        /// <summary>
        /// Both are set from the model's expansion flags in dirtyUpdate; Reset only restores the
        /// maximum.
        /// </summary>
        private int minPlayerCount;
        private int maxPlayerCount;

        private int _count;

        /// <summary>
        /// Setting the count also pushes it into the model, if one is subscribed yet, so model-side
        /// logic sees the current player total.
        /// </summary>
        public int currentPlayerCount
        {
            get { return _count; }
            private set
            {
                _count = value;
                model?.UpdateWith(_count);
            }
        }

        public bool ReadyToStart
        {
            get {return currentPlayerCount >= minPlayerCount;}
        }

        [SerializeField]
        private bool onlineGame = false;

        public bool IsOnlineGame
        {
            get { return onlineGame; }
        }

        /// <summary>
        /// Feast for Crows fixes the match at exactly 4 players, and Dance with Dragons fixes it at
        /// exactly 6.
        /// </summary>
        private const int BaseMaxPlayerCount = 6;
        private const int FeastForCrowsPlayerCount = 4;
        private const int DanceWithDragonsPlayerCount = 6;

        /// <summary>
        /// Each slot gets its own DataComposition with a fresh PlayerSlotData; every other method
        /// assumes GetOne&lt;PlayerSlotData&gt; succeeds on each slot.
        /// </summary>
        private void Awake()
        {
            foreach (var slot in playerSlots)
            {
                PlayerSlotData playerSlotData = new PlayerSlotData();
                slot.Data = new DataComposition(playerSlotData);
            }
        }

        protected override void onEnable()
        {
            base.onEnable();
            Reset();
        }

        [SerializeField]
        private GameObject vassalDescription;

        /// <summary>
        /// Resets the player list to the default state.
        /// </summary>
        public void Reset()
        {
            maxPlayerCount = BaseMaxPlayerCount;

            // Clearing the active slot makes the Add calls below append at the end rather than
            // overwrite a slot.
            SetActiveSlot(-1);

            while(currentPlayerCount > 0)
            {
                RemoveSlot(currentPlayerCount - 1);
            }

            currentPlayerCount = 1;

            playerSlots[0].gameObject.SetActive(true);
            // Slot 0 becomes the local user, using the login name, or the localization key if no
            // user details are available.
            playerSlots[0].Data.GetOne<PlayerSlotData>().SetAsPlayer(CoreApplication.Instance.OAuthGate.UserDetails?.LoginName ?? "generic.defaultPlayerName", true);

            // Fills to the maximum: with max 6 and offline, slots 1 to 5 become level-2 AIs and
            // the count reaches 6, so no empty add slot is shown.
            while(currentPlayerCount < maxPlayerCount)
            {
                if(onlineGame)
                {
                    AddPlayerSlot();
                }
                else
                {
                    AddAI(DefaultAILevel);
                }
            }

            houseContextMenu.ReleaseAllHouses();

            this.onConfigurationUpdated();
            // The next dirtyUpdate then pushes the friend-game flag into every slot and, in friend
            // games, trims back to the host.
            resetList = true;
        }

        /// <summary>
        /// -1 means no slot is selected, so Add methods append; a value of 0 or more makes them
        /// overwrite that slot.
        /// </summary>
        private int activeSlot = -1;

        private const int DefaultAILevel = 2;

        public void SetActiveSlot(int slot)
        {
            activeSlot = slot;
        }

        public void Event_RemoveActiveSlot()
        {
            RemoveSlot(activeSlot);
        }

        /// <summary>
        /// Shows the vassal description only if at least one visible slot holds a vassal.
        /// </summary>
        private void onConfigurationUpdated()
        {
            bool vassalExists = false;
            foreach (SubscriptionProvider s in playerSlots)
            {
                if (s.gameObject.activeSelf && s.Data.GetOne<PlayerSlotData>().IsVassal)
                {
                    vassalExists = true;
                    break;
                }
            }

            if (vassalDescription != null)
            {
                vassalDescription.SetActive(vassalExists);
            }
        }

        public void ReplaceVassalsWithDefaults()
        {
            // Walks backwards and stops before index 0, so the host is never touched and shifts
            // done by RemoveSlot don't skip any slot.
            for (int i = currentPlayerCount - 1; i > 0; i--)
            {
                PlayerSlotData playerSlot = playerSlots[i].Data.GetOne<PlayerSlotData>();

                if(!playerSlot.IsVassal)
                {
                    continue;
                }

                if (!IsOnlineGame)
                {
                    playerSlot.SetAsAI(DefaultAILevel);
                }
                else if (model.IsFriendGame)
                {
                    RemoveSlot(i);
                }
                else
                {
                    playerSlot.SetAsPlayerPlaceholder();
                }
            }
        }

        /// <summary>
        /// Adds an AI at the first empty player slot.
        /// </summary>
        public void AddAI(int aiLevel)
        {
            // Every Add method shares this pattern: overwrite the active slot, counting it only if
            // it was empty, or append at currentPlayerCount while below the maximum. Then, if room
            // remains, reset and show the next slot as the empty add slot. Example: count 3, max
            // 6, no active slot, so slot 3 becomes the AI, the count goes to 4 and slot 4 is shown
            // empty.
            bool playerAdded = false;
            if (activeSlot >= 0)
            {
                if (playerSlots[activeSlot].Data.GetOne<PlayerSlotData>().Empty)
                {
                    currentPlayerCount++;
                }

                playerSlots[activeSlot].Data.GetOne<PlayerSlotData>().SetAsAI(aiLevel);
                playerSlots[activeSlot].gameObject.SetActive(true);
                playerAdded = true;
            }
            else if (currentPlayerCount < maxPlayerCount)
            {
                playerSlots[currentPlayerCount].Data.GetOne<PlayerSlotData>().SetAsAI(aiLevel);
                playerSlots[currentPlayerCount].gameObject.SetActive(true);
                currentPlayerCount++;
                playerAdded = true;
            }

            if (playerAdded && currentPlayerCount < maxPlayerCount)
            {
                playerSlots[currentPlayerCount].Data.GetOne<PlayerSlotData>().Reset();
                playerSlots[currentPlayerCount].gameObject.SetActive(true);
            }

            onConfigurationUpdated();
        }

        /// <summary>
        /// Adds a friend at the first empty player slot.
        /// </summary>
        public void AddFriend(Player player)
        {
            // Same placement rules as AddAI, but the slot is filled with the given friend.
            bool playerAdded = false;
            if (activeSlot >= 0)
            {
                if (playerSlots[activeSlot].Data.GetOne<PlayerSlotData>().Empty)
                {
                    currentPlayerCount++;
                }

                playerSlots[activeSlot].Data.GetOne<PlayerSlotData>().SetAsFriend(player);
                playerSlots[activeSlot].gameObject.SetActive(true);
                playerAdded = true;
            }
            else if (currentPlayerCount < maxPlayerCount)
            {
                playerSlots[currentPlayerCount].Data.GetOne<PlayerSlotData>().SetAsFriend(player);
                playerSlots[currentPlayerCount].gameObject.SetActive(true);
                currentPlayerCount++;
                playerAdded = true;
            }

            if (playerAdded && currentPlayerCount < maxPlayerCount)
            {
                playerSlots[currentPlayerCount].Data.GetOne<PlayerSlotData>().Reset();
                playerSlots[currentPlayerCount].gameObject.SetActive(true);
            }

            onConfigurationUpdated();
        }

        /// <summary>
        /// Adds an Vassal at the first empty player slot.
        /// </summary>
        public void AddVassal()
        {
            // Same placement rules as AddAI, but the slot is filled with a vassal.
            bool playerAdded = false;
            if (activeSlot >= 0)
            {
                if (playerSlots[activeSlot].Data.GetOne<PlayerSlotData>().Empty)
                {
                    currentPlayerCount++;
                }

                playerSlots[activeSlot].Data.GetOne<PlayerSlotData>().SetAsVassal();
                playerSlots[activeSlot].gameObject.SetActive(true);
                playerAdded = true;
            }
            else if (currentPlayerCount < maxPlayerCount)
            {
                playerSlots[currentPlayerCount].Data.GetOne<PlayerSlotData>().SetAsVassal();
                playerSlots[currentPlayerCount].gameObject.SetActive(true);
                currentPlayerCount++;
                playerAdded = true;
            }

            if (playerAdded && currentPlayerCount < maxPlayerCount)
            {
                playerSlots[currentPlayerCount].Data.GetOne<PlayerSlotData>().Reset();
                playerSlots[currentPlayerCount].gameObject.SetActive(true);
            }

            onConfigurationUpdated();
        }

        /// <summary>
        /// Adds a player slot at the first empty slot.
        /// </summary>
        public void AddPlayerSlot()
        {
            // Same placement rules as AddAI; in online games Reset uses this to fill the list with
            // open player placeholders.
            bool playerAdded = false;
            if (activeSlot >= 0)
            {
                if (playerSlots[activeSlot].Data.GetOne<PlayerSlotData>().Empty)
                {
                    currentPlayerCount++;
                }

                playerSlots[activeSlot].Data.GetOne<PlayerSlotData>().SetAsPlayerPlaceholder();
                playerSlots[activeSlot].gameObject.SetActive(true);
                playerAdded = true;
            }
            else if (currentPlayerCount < maxPlayerCount)
            {
                playerSlots[currentPlayerCount].Data.GetOne<PlayerSlotData>().SetAsPlayerPlaceholder();
                playerSlots[currentPlayerCount].gameObject.SetActive(true);
                currentPlayerCount++;
                playerAdded = true;
            }

            if (playerAdded && currentPlayerCount < maxPlayerCount)
            {
                playerSlots[currentPlayerCount].Data.GetOne<PlayerSlotData>().Reset();
                playerSlots[currentPlayerCount].gameObject.SetActive(true);
            }

            onConfigurationUpdated();
        }

        /// <summary>
        /// Removes the slot at index.
        /// </summary>
        public void RemoveSlot(int slotIndex)
        {
            if(houseContextMenu != null)
            {
                houseContextMenu.ReleaseHouse(playerSlots[slotIndex].Data.GetOne<PlayerSlotData>().House);

                if(onlineGame)
                {
                    FamilyHouses hostHouse = playerSlots[0].Data.GetOne<PlayerSlotData>().House;
                    if(hostHouse != FamilyHouses.Error
                    && !MatchTypeHouseAvailability.GetAvailableHouses(currentPlayerCount - 1, model.FeastForCrowsOn, model.DanceWithDragonsOn).Contains(hostHouse))
                    {
                        // unavailable houses aren't used even in online games, and must only be selectable in the Friend Games lobby.
                        // as such, Host must be switched to another house (removing the unavailable one) to maintain parity without affecting other players,
                        // as it was possible to select an unusable house for the Host before the current removal.
                        houseContextMenu.ReleaseHouse(hostHouse);
                        playerSlots[0].Data.GetOne<PlayerSlotData>().SetHouse(FamilyHouses.Error);
                    }
                }
            }

            // Moves the removed slot's data to the end of the array by swapping it with each later
            // entry in turn. Example with count 4 and slot 1 removed: indexes 1 to 3 then hold the
            // old 2 to 4, and the old 1 sits at index 5.
            for (int i = slotIndex; i < playerSlots.Length - 1; i++)
            {
                DataComposition swapTarget = playerSlots[i].Data;
                playerSlots[i].Data = playerSlots[i + 1].Data;
                playerSlots[i + 1].Data = swapTarget;
            }

            // The slot at the new count becomes the empty add slot, and the one after it is
            // hidden, so at most one empty slot is visible.
            currentPlayerCount--;
            playerSlots[currentPlayerCount].Data.GetOne<PlayerSlotData>().Reset();
            playerSlots[currentPlayerCount].gameObject.SetActive(true);

            if (currentPlayerCount < playerSlots.Length - 1)
            {
                playerSlots[currentPlayerCount + 1].gameObject.SetActive(false);
            }

            onConfigurationUpdated();

            // Removing a player shrinks the player count, which can change which houses are
            // allowed.
            ValidateCurrentHouseSelections();
        }

        public void ValidateCurrentHouseSelections()
        {
            // Returns early when no match data is subscribed yet, since the allowed houses depend
            // on it.
            if(model == null)
            {
                return;
            }

            FamilyHouses[] ownedHouses = MatchTypeHouseAvailability.GetAvailableHouses(model.PlayerCount, model.FeastForCrowsOn, model.DanceWithDragonsOn);

            FamilyHouses hostHouse = playerSlots[0].Data.GetOne<PlayerSlotData>().House;
            // Checks every non-host slot in the array, including hidden ones, against the houses
            // allowed for the model's player count and expansions.
            for(int i=1; i<playerSlots.Length; i++)
            {
                PlayerSlotData slotData = playerSlots[i].Data.GetOne<PlayerSlotData>();
                // A slot that copies the host's house is cleared but not released, so the host
                // keeps that house marked as taken.
                if(!ownedHouses.Contains(slotData.House) || slotData.House == hostHouse)
                {
                    // unavailable houses aren't used even in online games, and must only be selectable in the Friend Games lobby.
                    // as such, any player with an unavailable selection must be reset.
                    if(houseContextMenu != null && slotData.House != hostHouse)
                    {
                        houseContextMenu.ReleaseHouse(slotData.House);
                    }
                    slotData.SetHouse(FamilyHouses.Error);
                }
            }
        }

        public void Configure(Dictionary<string, string> matchOptions)
        {
            // Counts only occupied slots. A non-AI slot adds to the friend count only if it is a
            // friend. An AI slot at level 0 counts as a vassal only if IsVassal is set, and levels
            // 1 to 3 go to their own counters.
            int aiLevelOneCount = 0;
            int aiLevelTwoCount = 0;
            int aiLevelThreeCount = 0;
            int vassalCount = 0;
            int friendCount = 0;

            for (int i = 0; i < currentPlayerCount; i++)
            {
                if (playerSlots[i].Data.TryGetOne(out PlayerSlotData data))
                {
                    if (!data.IsAI)
                    {
                        if (data.IsFriend)
                        {
                            friendCount++;
                        }
                        continue;
                    }

                    switch (data.AILevel)
                    {
                        case 0:
                            if (!data.IsVassal)
                            {
                                continue;
                            }
                            vassalCount++;
                            break;
                        case 1:
                            aiLevelOneCount++;
                            break;
                        case 2:
                            aiLevelTwoCount++;
                            break;
                        case 3:
                            aiLevelThreeCount++;
                            break;
                    }
                }
            }

            // minPlayers counts the human seats. Example: host, one friend, three level-2 AIs and
            // one vassal give count 6, so minPlayers is 6-3-1 = 2 and maxPlayers is 6.
            matchOptions["minPlayers"] = (currentPlayerCount - aiLevelOneCount - aiLevelTwoCount - aiLevelThreeCount - vassalCount).ToString();
            matchOptions["maxPlayers"] = (currentPlayerCount).ToString();
            matchOptions["aiLevel1"] = aiLevelOneCount.ToString();
            matchOptions["aiLevel2"] = aiLevelTwoCount.ToString();
            matchOptions["aiLevel3"] = aiLevelThreeCount.ToString();
            matchOptions["vassal"] = vassalCount.ToString();
            matchOptions["friends"] = friendCount.ToString();
        }

        /// <summary>
        /// Set by Reset so the friend-game setup runs once on the next dirtyUpdate rather than on
        /// every model change.
        /// </summary>
        bool resetList;
        protected override void dirtyUpdate()
        {
            if(resetList)
            {
                for(int i=0; i<playerSlots.Length; i++)
                {
                    playerSlots[i].Data.GetOne<PlayerSlotData>().SetFriendGame(this.model.IsFriendGame);
                }

                if(model.IsFriendGame)
                {
                    // Friend games start with only the host; friends are then added one by one.
                    while(currentPlayerCount > 1)
                    {
                        RemoveSlot(currentPlayerCount - 1);
                    }
                    currentPlayerCount = 1;
                }

                resetList = false;
            }

            if (model.FeastForCrowsOn)
            {
                minPlayerCount = FeastForCrowsPlayerCount;
                maxPlayerCount = FeastForCrowsPlayerCount;

                // Slots 4 and 5 give their houses back to the menu, are cleared and are hidden,
                // and the count is capped at 4.
                for(int i=maxPlayerCount; i<BaseMaxPlayerCount; i++)
                {
                    var id = playerSlots[i];
                    houseContextMenu.ReleaseHouse(id.Data.GetOne<PlayerSlotData>().House);
                    id.Data.GetOne<PlayerSlotData>().Reset();
                    id.gameObject.SetActive(false);
                }
                currentPlayerCount = Mathf.Min(currentPlayerCount, maxPlayerCount);
            }
            else if (model.DanceWithDragonsOn)
            {
                minPlayerCount = DanceWithDragonsPlayerCount;
                maxPlayerCount = DanceWithDragonsPlayerCount;

                // Fills every seat up to 6: with default AIs offline, or with placeholders online.
                // In online friend games they stay open for friends.
                for(int i=currentPlayerCount; i<DanceWithDragonsPlayerCount; i++)
                {
                    SubscriptionProvider id = playerSlots[i];

                    if (!IsOnlineGame)
                    {
                        id.Data.GetOne<PlayerSlotData>().SetAsAI(DefaultAILevel);
                        id.gameObject.SetActive(true);
                        currentPlayerCount++;
                    }
                    else if (!this.model.IsFriendGame)
                    {
                        id.Data.GetOne<PlayerSlotData>().SetAsPlayerPlaceholder();
                        id.gameObject.SetActive(true);
                        currentPlayerCount++;
                    }
                }

                tryAppendAddPlayerButton();
            }
            else
            {
                // Without expansions a match needs 2 to 6 players.
                minPlayerCount = 2;
                maxPlayerCount = BaseMaxPlayerCount;
                tryAppendAddPlayerButton();
            }

            onConfigurationUpdated();
        }

        /// <summary>
        /// Shows the empty add slot after the last occupied one when there is room and the last
        /// slot isn't already empty. It reads slot currentPlayerCount-1, so it relies on the count
        /// being at least 1.
        /// </summary>
        private void tryAppendAddPlayerButton()
        {
            bool lastSlotIsEmpty = playerSlots[currentPlayerCount - 1].Data.GetOne<PlayerSlotData>().Empty;
            if (currentPlayerCount < maxPlayerCount && !lastSlotIsEmpty)
            {
                var id = playerSlots[currentPlayerCount];
                id.Data.GetOne<PlayerSlotData>().Reset();
                id.gameObject.SetActive(true);
            }
        }

        /// <summary>
        /// Collects the WWWId of each friend among the occupied slots, in slot order.
        /// </summary>
        public List<int> GetAllFriendPlayerIds()
        {
            List<int> playerIds = new List<int>();
            for (int i = 0; i < currentPlayerCount; i++)
            {
                PlayerSlotData slotData = playerSlots[i].Data.GetOne<PlayerSlotData>();
                if (slotData.IsFriend)
                {
                    playerIds.Add(slotData.FriendPlayer.WWWId);
                }
            }
            return playerIds;
        }

        public bool MatchContainsPlayer(Player player)
        {
            for (int i = 0; i < currentPlayerCount; i++)
            {
                // Slots without a friend give a null id, which never equals the player's id.
                if (playerSlots[i].Data.GetOne<PlayerSlotData>().FriendPlayer?.WWWId == player.WWWId)
                {
                    return true;
                }
            }
            return false;
        }

        public void SetVassalsEnabled(bool vassals)
        {
            // Each empty slot found calls AddVassal once, which fills the next free position, or
            // the active slot, while below the maximum.
            if(vassals)
            {
                for (int i = 0; i < playerSlots.Length; i++)
                {
                    if (playerSlots[i].Data.GetOne<PlayerSlotData>().Empty)
                    {
                        this.AddVassal();
                    }
                }
            }
            else
            {
                // Removes from the end backwards so the shift in RemoveSlot doesn't skip the next
                // vassal.
                for (int i = playerSlots.Length - 1; i >=0 ; i--)
                {
                    if (playerSlots[i].Data.GetOne<PlayerSlotData>().IsVassal)
                    {
                        this.RemoveSlot(i);
                    }
                }
            }
        }

        public void ChangeActivePlayerHouse(FamilyHouses house)
        {
            // Works on the slot chosen through SetActiveSlot.
            PlayerSlotData data = playerSlots[activeSlot].Data.GetOne<PlayerSlotData>();
            FamilyHouses oldHouse = data.House;

            // The old house is released before the new one is taken, so choosing the same house
            // again keeps it taken.
            houseContextMenu.ReleaseHouse(oldHouse);

            data.SetHouse(house);

            // Error stands for no house, so it is stored but never marked as taken in the menu.
            if (house != FamilyHouses.Error)
            {
                houseContextMenu.ConsumeHouse(house);
            }            
        }

        /// <summary>
        /// Returns the occupied slots' data objects in order, without the empty add slot or hidden
        /// slots.
        /// </summary>
        public PlayerSlotData[] GetAllPlayerDatas()
        {
            PlayerSlotData[] datas = new PlayerSlotData[currentPlayerCount];
            for(int i=0; i<currentPlayerCount; i++)
            {
                datas[i] = playerSlots[i].Data.GetOne<PlayerSlotData>();
            }

            return datas;
        }
    }
}
