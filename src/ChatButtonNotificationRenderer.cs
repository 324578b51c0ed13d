using Canis.utils.ids;
using IronCanis.data;
using IronCanis.match;
using UnityEngine;
using iron.chat;
using static iron.chat.PlaymatChatMenu;
using static iron.chat.PlaymatChatMenu.MessageType;

/// <summary>
/// Creates a notification if a message is received when the chat menu is not visible.
/// </summary>
/// <seealso cref="ChatNotificationHandler" />
public class ChatButtonNotificationRenderer : ChatNotificationHandler
{
    [SerializeField]
    private GameObject chatNotification;

    [SerializeField]
    private GameObject allianceNotification;

    /// <summary>
    /// Handles the new message received.
    /// </summary>
    /// <param name="messageType">Type of the message.</param>
    /// <param name="message">The message.</param>
    protected override void handleNewMessageReceived(MessageType messageType, GameLogMessage message)
    {
        if (!isValidNotificationMessage(messageType, message)) return;
        if (playmatChatMenu.IsVisible) return;
        
        // The alliance and chat icons exclude each other: whichever is already showing wins, so a
        // later message of the other kind adds nothing.
        switch (messageType)
        {
            case Alliance:
            case PactResponse:
                if (chatNotification.activeSelf) break;
                // Alliance notifications ask for the alliance feed to be opened on
                // acknowledgement, because the menu would otherwise open on the main chat.
                showNotification(allianceNotification, true);
                break;
            
            case Chat:
                if (allianceNotification.activeSelf) break;
                showNotification(chatNotification, false);
                break;
        }
    }

    /// <summary>
    /// Invoked when the player has selected a feed to open via notification.
    /// </summary>
    public override void Event_NotificationAcknowledged()
    {
        base.Event_NotificationAcknowledged();
        
        chatNotification.SetActive(false);
        allianceNotification.SetActive(false);
        // The feed change is queued only when an alliance notification was the one shown, then the
        // flag is cleared so the next open is unaffected.
        if (pendingNotification)
        {
            playmatChatMenu.QueueFeedChange(PlaymatChatMenu.Feed.Alliance);
            pendingNotification = false;
        }
    }
    
    
    /// <summary>
    /// Shows the notification.
    /// </summary>
    /// <param name="icon">The icon.</param>
    /// <param name="queueFeedChange">if set, indicates the notification is designed to just draw attention since it directs to a different
    /// tab from the main chat.</param>
    private void showNotification(GameObject icon, bool queueFeedChange)
    {
        icon.SetActive(true);
        animator.SetBool(CTA, true);
        // Overwritten on each shown notification, so the last one shown decides whether
        // acknowledgement redirects to the alliance feed.
        pendingNotification = queueFeedChange;
    }
}
