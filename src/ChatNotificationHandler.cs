using Canis.utils.ids;
using solnerex.core;
using iron.chat;
using iron.match;
using IronCanis.data;
using IronCanis.match;
using UnityEngine;

/// <summary>
/// Provides an interface for handling notifications from the playmat chat menu.
/// </summary>
/// <seealso cref="UnityEngine.MonoBehaviour" />
public abstract class ChatNotificationHandler : MonoBehaviour
{
    /// <summary>
    /// The hash is computed once and shared by every handler; the animator must have a bool
    /// parameter named "CTA".
    /// </summary>
    protected static readonly int CTA = Animator.StringToHash("CTA");

    [SerializeField]
    protected Animator animator;

    protected PlaymatChatMenu playmatChatMenu;
    
    /// <summary>
    /// Flag indicating that a CTA has been triggered and the user has been sent to a different tab than the main chat.
    /// </summary>
    protected bool pendingNotification = false;
    

    protected abstract void handleNewMessageReceived(PlaymatChatMenu.MessageType messageType,
                                                     GameLogMessage message);


    /// <summary>
    /// The menu is looked up on every enable, so OnDisable must come after an OnEnable to have a
    /// menu to unsubscribe from.
    /// </summary>
    private void OnEnable()
    {
        playmatChatMenu = Finder.FindOrThrow<PlaymatChatMenu>();
        playmatChatMenu.OnNewMessageReceived += handleNewMessageReceived;
    }

    private void OnDisable()
    {
        playmatChatMenu.OnNewMessageReceived -= handleNewMessageReceived;
    }


    /// <summary>
    /// Invoked when the player has selected a feed to open via notification.
    /// </summary>
    public virtual void Event_NotificationAcknowledged()
    {
        animator.SetBool(CTA, false);
    }


    /// <summary>
    /// Reconnect messages are replayed history and never notify; a null message skips that check,
    /// but a null PactResponse reaches GetFlavor below.
    /// </summary>
    protected bool isValidNotificationMessage(PlaymatChatMenu.MessageType messageType, GameLogMessage message)
    {
        if (message != null && message.IsReconnect()) return false;
        
        AccountID localPlayerId = Finder.FindOrThrow<IronBaseMatch>().GetLocalPlayerEntity().OwningPlayerID;
        
        switch (messageType)
        {
            case PlaymatChatMenu.MessageType.Alliance:
            case PlaymatChatMenu.MessageType.Chat: break;
            
            // Pact responses notify only when they report a broken alliance or support pact aimed
            // at the local player.
            case PlaymatChatMenu.MessageType.PactResponse:
                if ((message.GetFlavor() == "AlliancePactBroken" || message.GetFlavor() == "SupportPactBroken") 
                    && message.GetReceiver() == localPlayerId)
                {
                    break;
                }
                return false;
            
            // Any other message type is ignored, so a new type notifies nothing until it is added
            // here.
            default: return false;
        }

        return true;
    }
}
