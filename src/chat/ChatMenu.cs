/*
 * Base chat panel bound to the platform chat workflow: enabling subscribes to received chat and
 * resets the input, and disabling unsubscribes. Each received entry whose code passes
 * isValidMessage becomes a ChatEntry, runs through every configured interpreter in array order,
 * and then goes to the main feed. Subclasses supply the game ID and may change the code filter.
 */
using IronCanis.match;
using IronCanis.networking.entity.events.messages;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using AsmodeeNet.Network;
using AsmodeeNet.Network.ScalableServer.Chat;
using solnerex.core;

namespace iron.chat
{
    [RequireComponent(typeof(CodeInterpreter))]
    [RequireComponent(typeof(DateInterpreter))]
    public abstract class ChatMenu : MonoBehaviour
    {
        [SerializeField] protected BaseMessageFeed mainChatFeed;
        [SerializeField] protected TMP_InputField chatInput;
        [SerializeField] private Button sendMessageButton;
        [SerializeField] private Interpreter[] chatInterpreters;

        protected ChatWorkflow chatWorkflow;
        private long gameId;

        protected abstract long getGameId();

        protected virtual void OnEnable()
        {
            // The workflow is fetched again on every enable; OnDisable removes this handler so
            // repeated enables do not stack subscriptions.
            chatWorkflow = AsmodeeNet.Foundation.CoreApplication.Instance.ScalableServerManager.ChatWorkflow;
            chatWorkflow.ChatReceived += handleChatMessage;
            sendMessageButton.interactable = false;
            chatInput.text = string.Empty;

            gameId = getGameId();
        }

        protected virtual void OnDisable()
        {
            if (chatWorkflow != null)
            {
                chatWorkflow.ChatReceived -= handleChatMessage;
            }
        }

        // Callable in editor
        public void Event_TextUpdated(string text)
        {
            // Any character, even a space, enables the send button.
            sendMessageButton.interactable = text.Length > 0;
        }

        public virtual void ToggleVisibility() { }

        // Raw received message
        protected virtual void handleChatMessage(ChatEntryRaw chatEntryRaw)
        {
            if (isValidMessage(chatEntryRaw.CodeSystem))
            {
                var chatEntry = new ChatEntry(chatEntryRaw);
                runChatInterpretation(chatEntry);
                mainChatFeed.PopulateMessage(chatEntry);
            }
        }

        // May be overriden by derived classes
        protected virtual bool isValidMessage(int code)
        {
            // Game log entries are rejected by default, so only other codes reach the feed.
            return !isGameLogMessage(code);
        }

        protected bool isGameLogMessage(int code)
        {
            return code == ChatCodes.GameLogCode;
        }

        // Performed after a message is received
        protected void runChatInterpretation(ChatEntry chatEntry)
        {
            // Interpreters run before the feed receives the entry, so the row can show its
            // interpreted date and text.
            foreach (var interp in chatInterpreters)
            {
                interp.Interpret(chatEntry);
            }
        }

        protected virtual int getMessageCode() { return 0; }
    }
}
