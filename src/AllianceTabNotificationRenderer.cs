using Canis.utils.ids;
using iron.chat;
using IronCanis.data;
using IronCanis.match;
using UnityEngine;

/// <summary>
/// Creates a notification if a message is received when the alliance tab is not visible.
/// </summary>
/// <seealso cref="ChatNotificationHandler" />
public class AllianceTabNotificationRenderer : ChatNotificationHandler
{
    protected override void handleNewMessageReceived(PlaymatChatMenu.MessageType messageType, GameLogMessage message)
    {
        if (!isValidNotificationMessage(messageType, message)) return;
        // Only alliance-side messages light this tab, and only while the chat menu is open on a
        // different feed; chat messages never do.
        if (!playmatChatMenu.IsVisible || playmatChatMenu.ActiveFeed == PlaymatChatMenu.Feed.Alliance || messageType == PlaymatChatMenu.MessageType.Chat)
        {
            return;
        }
        
        animator.SetBool(CTA, true);
    }

    public override void Event_NotificationAcknowledged()
    {
        base.Event_NotificationAcknowledged();
        // This tab never queues a feed change, so the flag is just reset here to keep it from
        // carrying over.
        pendingNotification = false;
    }
}
