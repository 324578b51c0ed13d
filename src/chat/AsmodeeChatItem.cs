/*
 * Fills one chat row from a ChatEntry. When useHouseColors is on, the username is tinted with the
 * house color of the match player who has that name. The name is then shortened to fit, and the
 * interpreted timestamp and text are copied in.
 */
using iron.match.renderers.strategicview;
using IronCanis.data;
using IronCanis.data.attributes;
using TMPro;
using Match = iron.match.IronBaseMatch;
using AsmodeeNet.Network.ScalableServer.Chat;
using UnityEngine;
using UnityEngine.UI;
using solnerex.core;

namespace iron.chat
{
    public class AsmodeeChatItem : MonoBehaviour
    {
        [SerializeField] private TMP_Text usernameText;
        [SerializeField] private int maxUsernameLength = 20;
        [SerializeField] private TMP_Text timestampText;
        [SerializeField] private TMP_Text messageText;
        [SerializeField] private Color defaultUsernameColor;
        [SerializeField] private bool useHouseColors;
        [SerializeField] private HouseColorPair[] houseColorPairs;

        public void SetItemFromEntry(ChatEntry chatEntry)
        {
            if (useHouseColors)
            {
                var playerEntity = Finder.FindOrThrow<Match>().MatchData.AnimationEntities.GetPlayerByName(chatEntry.PlayerName);
                if (playerEntity != null)
                {
                    // use stored player house to get color
                    var house = playerEntity.GetAttribute<FamilyHouses?>(IronAttributes.House).Value ?? FamilyHouses.None;
                    var houseColor = HouseColorPair.GetHouseColor(houseColorPairs, house);
                    usernameText.color = houseColor.Value;
                }
                else
                {
                    // No match player has this name, so the default color is used; with
                    // useHouseColors off, the color is left unchanged.
                    usernameText.color = defaultUsernameColor;
                }
            }

            // Ensure that the username fits
            if (chatEntry.PlayerName.Length > maxUsernameLength)
            {
                // Keeps the total at maxUsernameLength: with 20, a 25-character name becomes its
                // first 17 characters plus "...", 20 in all.
                usernameText.text = chatEntry.PlayerName.Substring(0, maxUsernameLength - 3) + "...";
            }
            else
            {
                usernameText.text = chatEntry.PlayerName;
            }

            timestampText.text = chatEntry.DateTimeInterpreted;
            messageText.text = chatEntry.TextInterpreted;
        }
    }
}
