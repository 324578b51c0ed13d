/*
 * Lobby chat with no match: the game id is 0, and playmat chat messages are filtered out.
 */
using AsmodeeNet.Network.ScalableServer;

namespace iron.chat
{
    public class LobbyChatMenu : ChatMenu
    {
        protected override long getGameId()
        {
            return 0;
        }

        protected override bool isValidMessage(int code)
        {
            return base.isValidMessage(code) && code != ChatCodes.PlaymatChatCode;
        }
    }
}
