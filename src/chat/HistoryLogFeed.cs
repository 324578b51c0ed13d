/*
 * Appends match history entries to a scrolling feed. Each game log message may get its description
 * injected as the "[track]" text variable, then gets a sprite tag inserted before each named
 * house. The result is wrapped in a data composition on a new copy of the log prefab under the
 * feed's content root. The insertion pass walks the houses listed on the message and maps each one
 * to a fixed sprite index, and the feed then scrolls to the bottom.
 */
using System.Collections.Generic;
using solnerex.core.data.composition;
using iron.chat.components;
using iron.util;
using Canis.attributes;
using Canis.utils.localization;
using IronCanis.attributes;
using IronCanis.data;
using IronCanis.data.attributes;
using IronCanis.match;
using UnityEngine;

namespace iron.chat
{
    public class HistoryLogFeed : BaseMessageFeed
    {
        [SerializeField]
        private SubscriptionProvider logPrefab;

        #region SpriteSheet IDs
        private const int BaratheonGlyph   = 4;
        private const int GreyjoyGlyph     = 5;
        private const int MartellGlyph     = 6;
        private const int LannisterGlyph   = 7;
        private const int TyrellGlyph      = 8;
        private const int StarkGlyph       = 9;
        private const int ArrynGlyph       = 10;
        private const int NeutralForceGlyph = 17;
        #endregion

        #region Messages
        public override void PopulateMessage(object message)
        {
            var msg = (GameLogMessage)message;
            var description = msg.GetAttribute(IronAttributes.Description);

            // A missing or empty description leaves the log text variables untouched.
            if (description.Value != null && description.Value != LocalizableText.Empty)
            {
                var oldVariables = new LocalizableTextVariables(msg.GetAttribute(IronAttributes.LogText).Value);
                // A log text without variables gets an empty set so the clone below has something
                // to copy.
                if (oldVariables.TextVars == null) oldVariables.TextVars = new TextVariables();
                oldVariables.TextVars = oldVariables.TextVars.Clone().WithObject("[track]", description.Value.ToString());
                // The updated variables are stored back on the message before addSpriteTagsToText
                // reads its text.
                msg.Has(IronAttributes.LogText, oldVariables);
            }

            var newLog = Instantiate(logPrefab, contentRoot);
            var modifiedLogText = addSpriteTagsToText(msg);
            // The message is rebuilt only when the text actually changed.
            if (modifiedLogText != msg.GetText()) msg = msg.WithLogText(modifiedLogText);

            var data = new LogMessageDataComponent(msg);

            newLog.Data = new DataComposition(data);

            newLog.gameObject.SetActive(true);

            scrollToBottom();
        }

        private string addSpriteTagsToText(GameLogMessage message)
        {
            return applySpriteTagsToText(message.GetText(), message.GetLogPlayers());
        }

        private string applySpriteTagsToText(string logText, List<FamilyHouses> playerHouses)
        {
            // With no players on the message the text is returned unchanged.
            if (CollectionUtil.IsEmpty(playerHouses)) return logText;
                
            for (var i = 0; i < playerHouses.Count; i++)
            {
                var house = playerHouses[i];
                // Indexes are searched again for each house because every insertion shifts the
                // text after it.
                var houseIndexes = logText.AllIndexOf(house.ToString());

                if (CollectionUtil.IsEmpty(houseIndexes)) break;

                // With several occurrences the i-th one is used when present, pairing the i-th house with its
                // i-th mention; this assumes the text names the houses in list order.
                var houseIndex = houseIndexes.Count > 1 && i < houseIndexes.Count ? houseIndexes[i] : houseIndexes[0];

                var spriteTag = getSpriteTagFromHouse(house);
                // The tag goes directly before the house name: for Starks found at index 12,
                // "<sprite=9>" is inserted at 12 and the name moves to 22. Houses without a tag
                // keep their text.
                if (spriteTag != null) logText = logText.Insert(houseIndex, spriteTag);
            }

            return logText;
        }

        /// <summary>
        /// Maps a house to an inline sprite tag built from the glyph constants above; any other
        /// value yields null, which the caller treats as no tag.
        /// </summary>
        private string getSpriteTagFromHouse(FamilyHouses house)
        {
            switch (house)
            {
                case FamilyHouses.Arryns:
                    return $"<sprite={ArrynGlyph}>";
                case FamilyHouses.Baratheons:
                    return $"<sprite={BaratheonGlyph}>";
                case FamilyHouses.Greyjoys:
                    return $"<sprite={GreyjoyGlyph}>";
                case FamilyHouses.Lannisters:
                    return $"<sprite={LannisterGlyph}>";
                case FamilyHouses.Martells:
                    return $"<sprite={MartellGlyph}>";
                case FamilyHouses.Starks:
                    return $"<sprite={StarkGlyph}>";
                case FamilyHouses.Tyrells:
                    return $"<sprite={TyrellGlyph}>";
                case FamilyHouses.NeutralForces:
                    return $"<sprite={NeutralForceGlyph}>";
                default:
                    return null;
            }
        }

        #endregion
    }
}
