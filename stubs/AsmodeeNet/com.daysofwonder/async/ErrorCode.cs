// Stand-in for the publisher's server protocol (com.daysofwonder.async): the error a request is answered with.
namespace com.daysofwonder.async
{
    public enum ErrorCode
    {
        ErrorNoError,
        ErrorGameNotFound,
        AA_INIT_WITH_ERROR
    }
}
