// Stand-in for the publisher SDK (AsmodeeNet): the values a TABLE_START event takes.
namespace AsmodeeNet.Analytics.TABLE_START
{
    public enum launch_method
    {
        button_play_online,
        button_new_game,
        quickmatch,
        join_game,
        watch_game,
        local_badge,
        remote_badge,
        reconnect,
        forcejoincrossplay,
        STANDARD_GAME
    }

    public enum obs_access
    {
        FORBIDDEN
    }
}
