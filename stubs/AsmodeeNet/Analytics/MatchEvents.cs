// Stand-in for the publisher SDK (AsmodeeNet): the values a MATCH_STOP event takes.
namespace AsmodeeNet.Analytics.MATCH_STOP
{
    public enum player_result
    {
        win,
        loss
    }
}
