// Stand-in for the publisher's server protocol (com.daysofwonder.async): the ignore list, and what the server says
// about the seated players of a game: present, idle, acting, their clocks.
using System.Collections.Generic;

namespace com.daysofwonder.async
{
    public class AsyncIgnore
    {
        public int PlayerId;
    }

    public class AsyncIgnoreList
    {
        public List<AsyncIgnore> Ignore = new List<AsyncIgnore>();
    }

    public class AsyncIgnoreListContentRequest
    {
        public AsyncIgnoreList Ignores = new AsyncIgnoreList();
    }

    public class AsyncIgnoreAddedRequest
    {
        public int PlayerId;
    }

    public class AsyncIgnoreRemovedRequest
    {
        public int PlayerId;
    }

    public class AsyncIgnoreManagementRequest
    {
        public static class Types
        {
            public enum Operation
            {
                Add,
                Remove
            }
        }
    }

    /// <summary>
    /// The seats (per-game ids) of a game whose players are online, and those of them looking at the game.
    /// </summary>
    public class PlayerPresenceUpdateRequest
    {
        public long GameId;
        public List<int> Present = new List<int>();
        public List<int> InGame = new List<int>();
    }

    /// <summary>
    /// How far (in percent) the seats named have gone through their idle time of Initial seconds.
    /// </summary>
    public class PlayerIdleProgressRequest
    {
        public long GameId;
        public List<int> PlayerIds = new List<int>();
        public int Initial;
        public int Progress;
    }

    public class GameUserDataUpdatedRequest
    {
        public long GameId;
        public int PlayerId;
    }

    public class UserDataUpdatedRequest
    {
        public long GameId;
        public int PlayerId;
    }

    public class ActionCommitedRequest
    {
        public long GameId;
    }

    public class ClocksStatusRequest
    {
        public List<StatusReport.Types.PlayerClock> Clock = new List<StatusReport.Types.PlayerClock>();
    }

    /// <summary>
    /// A seat's time left in milliseconds; armed while it runs down.
    /// </summary>
    public class Clock
    {
        public long Remaining;
        public bool Armed;
    }
}
