// Stand-in for the publisher SDK (AsmodeeNet): the analytics contexts a lobby or table session opens while it lasts.
using System;

namespace AsmodeeNet.Analytics
{
    public class LobbyAnalyticsContext
    {
        public readonly string LobbySessionId = Guid.NewGuid().ToString("N");
    }

    public class TableAnalyticsContext
    {
        public readonly string TableSessionId = Guid.NewGuid().ToString("N");
    }
}
