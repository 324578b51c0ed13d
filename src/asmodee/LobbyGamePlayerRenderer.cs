/*
 * Renders one lobby seat, picked by playerIndex, as empty, human, AI or vassal. Seats below the
 * human count show that human's name, rank, turn frame, avatar and house. Later seats are AI seats
 * when they fall in the last AIPlayers.Count spots, and empty otherwise. Before the game starts, a
 * human's house icon comes from the lobby selection; once it is in progress, the icon comes from
 * the server's player record.
 */
using System;
using System.Globalization;
using AsmodeeNet.Foundation;
using com.daysofwonder;
using Canis.utils.localization;
using solnerex.core.data.composition;
using IronCanis.data;
using iron.match.renderers.player;
using IronCanis.networking.protobuf;
using iron.util;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace iron.asmodee
{
    public class LobbyGamePlayerRenderer : VersionedSubscriber<GamePlayersComponent>
    {
        private enum SlotType
        {
            Empty,
            Player,
            AI,
            Vassal
        }

        [SerializeField] private int playerIndex;
        [SerializeField] private Image avatarImage;
        [SerializeField] private GameObject emptyObject;
        [SerializeField] private GameObject playerObject;
        [SerializeField] private GameObject aiObject;
        [SerializeField] private GameObject vassalObject;
        [SerializeField] private TMP_Text emptyText;
        [SerializeField] private TMP_Text usernameText;
        [SerializeField] private TMP_Text usernameTextP1;
        [SerializeField] private TMP_Text playerRank;
        /// <summary>
        /// Text color for a seat other than the first whose player has not yet accepted the
        /// invitation; defaultTextColor is used once they accept.
        /// </summary>
        [SerializeField] private Color pendingInviteTextColor;
        [SerializeField] private Color defaultTextColor;
        [SerializeField] private GameObject activePlayerFrame;
        [Space]
        [SerializeField] private PlayerHouseIconPairs houseIconPairs;
        [SerializeField] private Image houseImage;

        protected override void dirtyUpdate()
        {
            // Seats past the humans are either AI seats at the tail of the seat range or open
            // seats; the frame and rank are cleared for both.
            if (playerIndex >= model.HumanPlayers.Count)
            {
                activePlayerFrame.SetActive(false);
                playerRank.text = string.Empty;

                // AI seats fill the end of the table: with 6 spots and 2 AIs, seats 4 and 5 are AI
                // seats and map to AIPlayers[0] and AIPlayers[1].
                int startOfAISlots = model.TotalSpots - model.AIPlayers.Count;

                if (playerIndex >= startOfAISlots)
                {
                    int aiIndexAdjustedForAI = playerIndex - startOfAISlots;

                    // This fires when playerIndex is at or past TotalSpots, because the AI index
                    // would then exceed the AI list; the seat is logged and shown empty.
                    if (aiIndexAdjustedForAI < 0 || model.AIPlayers.Count <= aiIndexAdjustedForAI)
                    {
                        UnityEngine.Debug.LogError($"Slot {playerIndex} was not an AI index! AI slots starting at {startOfAISlots} from total: {model.TotalSpots} - ai count: {model.AIPlayers.Count}");
                        setSlotEmpty();
                        return;
                    }

                    var aiPlayer = model.AIPlayers[aiIndexAdjustedForAI];

                    int difficulty = aiPlayer.Difficulty;

                    // Difficulty 0 marks a vassal seat; any other value shows the AI icon.
                    updateIconObjects(difficulty == 0 ? SlotType.Vassal : SlotType.AI);
                    emptyText.gameObject.SetActive(false);
                    usernameText.gameObject.SetActive(true);

                    string aiNameKey = AINameText(difficulty);

                    // An unmapped difficulty leaves the previous username text in place.
                    if(aiNameKey != null) {
                        usernameText.text = aiNameKey;
                    }

                    // The AI's protobuf house is converted to FamilyHouses for the sprite lookup.
                    FamilyHouses playerFamilyHouse = FamilyHouseUtil.GetFamilyHouseForProtobufHouse(aiPlayer.House);
                    houseImage.sprite = HouseSpritePair.GetHouseSprite(houseIconPairs.SpritePairs, playerFamilyHouse);

                    return;
                }

                setSlotEmpty();
                return;
            }

            // A human index with no matching entry in Players shows the seat as empty.
            if(playerIndex >= model.Players.Count) {
                setSlotEmpty();
                return;
            }

            if (playerIndex < 0 || model.Players.Count <= playerIndex)
            {
                UnityEngine.Debug.LogError($"Slot {playerIndex} was not an player index! player count: {model.Players.Count} (should match total: {model.TotalSpots})");
                setSlotEmpty();
                return;
            }

            var player = model.Players[playerIndex];

            if (playerIndex < 0 || model.HumanPlayers.Count <= playerIndex)
            {
                UnityEngine.Debug.LogError($"Slot {playerIndex} was not a human player index! human player count: {model.HumanPlayers.Count}");
                setSlotEmpty();
                return;
            }

            // The protobuf record at the same index supplies the house once the game is in
            // progress.
            var proto = model.HumanPlayers[playerIndex];

            activePlayerFrame.SetActive(model.IsPlayerIDsTurn(player.Id));

            updateIconObjects(SlotType.Player);
            emptyText.gameObject.SetActive(false);

            // Seat 0 uses its own username text and is never tinted here; other seats are tinted
            // by invitation status.
            if (playerIndex == 0) {
                usernameTextP1.text = player.Name;
                usernameText.gameObject.SetActive(false);
                usernameTextP1.gameObject.SetActive(true);
            } else {
                usernameText.color = model.HasAcceptedInvitation(player.Id) ? defaultTextColor : pendingInviteTextColor;
                usernameText.text = player.Name;
                usernameText.gameObject.SetActive(true);
                usernameTextP1.gameObject.SetActive(false);
            }

            // A WWWId of 0 skips the avatar load, leaving the current image.
            if (player.WWWId != 0) {
                CoreApplication.Instance.AvatarManager.LoadPlayerAvatar(player, avatarImage, null);
            }

            // Rank is shown as a whole number with the fraction dropped: 1523.9 shows 1523, and
            // -2.5 shows -2.
            playerRank.text = Math.Truncate(player.RankScore).ToString(CultureInfo.InvariantCulture);

            // Before the game starts, the house comes from the lobby's per-player selection by
            // WWWId; after that, it comes from the server's record.
            if (!model.GetOne<GameDetailsComponent>().InProgress) {
                FamilyHouses playerHouse = model.GetPlayerHouseByWWWId(player.WWWId);
                houseImage.sprite = HouseSpritePair.GetHouseSprite(houseIconPairs.SpritePairs, playerHouse);
            }
            else {
                FamilyHouses playerFamilyHouse = FamilyHouseUtil.GetFamilyHouseForProtobufHouse(proto.House);
                houseImage.sprite = HouseSpritePair.GetHouseSprite(houseIconPairs.SpritePairs, playerFamilyHouse);
            }
        }

        /// <summary>
        /// Resets the seat to the empty look: hides the username, shows the empty icon and text,
        /// uses the none house sprite and clears the rank.
        /// </summary>
        private void setSlotEmpty() {
            usernameText.gameObject.SetActive(false);
            updateIconObjects(SlotType.Empty);
            emptyText.gameObject.SetActive(true);
            houseImage.sprite = HouseSpritePair.GetHouseSprite(houseIconPairs.SpritePairs, FamilyHouses.none);

            playerRank.text = string.Empty;
        }

        private void updateIconObjects(SlotType slotType) {
            emptyObject.gameObject.SetActive(slotType == SlotType.Empty);
            playerObject.gameObject.SetActive(slotType == SlotType.Player);
            aiObject.gameObject.SetActive(slotType == SlotType.AI);
            vassalObject.gameObject.SetActive(slotType == SlotType.Vassal);
        }

        /// <summary>
        /// Maps difficulty 0 to 3 to a localized vassal, easy, medium or hard label; any other
        /// value returns null.
        /// </summary>
        private string AINameText(int aiLevel) {
            switch (aiLevel) {
                case 0:
                    return L.LT("lobby.vassal");
                case 1:
                    return L.LT("ai.easy.bot");
                case 2:
                    return L.LT("ai.medium.bot");
                case 3:
                    return L.LT("ai.hard.bot");
            }

            return null;
        }
    }
}
