/*
 * Declares numeric codes for game-log and playmat chat messages, and an interface for sending
 * game-log messages.
 */
using iron.prefs;
using IronCanis.match;
using UnityEngine;

namespace iron.chat
{
    public static class ChatCodes
    {
        public const int GameLogCode = 303;
        public const int PlaymatChatCode = 304;
    }

    public interface ILogMessageDispatcher
    {
        void SendMessage(GameLogMessage message, bool reportingToRulesEngine = false);
    }
}
