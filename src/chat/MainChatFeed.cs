/*
 * Shows chat entries in a feed, reusing the oldest item once the limit is passed, and pins the
 * first welcome message to the top while dropping later ones.
 */
using System.Collections.Generic;
using AsmodeeNet.Network.ScalableServer.Chat;
using UnityEngine;

namespace iron.chat
{
    public class MainChatFeed : BaseMessageFeed
    {
        /// <summary>
        /// Entries whose system code is in this list count as welcome messages.
        /// </summary>
        private static List<int> welcomeMessageCodes = new List<int> { 1, 9 };
        
        [SerializeField]
        private AsmodeeChatItem chatTemplate;
        [SerializeField]
        private int chatLimit = 50;

        private Queue<AsmodeeChatItem> instantiatedItems;
        private bool receivedWelcomeMessage;

        private void Awake()
        {
            instantiatedItems = new Queue<AsmodeeChatItem>();
        }

        #region Message
        public override void PopulateMessage(object message)
        {
            var entry = (ChatEntry)message;
            var isWelcomeMessage = welcomeMessageCodes.Contains(entry.CodeSystem);

            if (receivedWelcomeMessage && isWelcomeMessage) return;
            
            AsmodeeChatItem chatItem;
            // Recycling starts only when the queue exceeds chatLimit, so with 50 the feed holds 51
            // items and the 52nd message reuses the oldest, moved to the end.
            if (instantiatedItems.Count > chatLimit)
            {
                chatItem = instantiatedItems.Dequeue();
                chatItem.transform.SetAsLastSibling();
            }
            else
            {
                chatItem = Instantiate(chatTemplate, contentRoot, false);
                chatItem.gameObject.SetActive(true);
            }

            instantiatedItems.Enqueue(chatItem);
            chatItem.SetItemFromEntry(entry);

            scrollToBottom();

            if (receivedWelcomeMessage || !isWelcomeMessage) return;
            
            // The first welcome message is moved to the top; the flag then makes further ones
            // return early above.
            chatItem.transform.SetSiblingIndex(0);
            receivedWelcomeMessage = true;
        }
        #endregion
    }
}
