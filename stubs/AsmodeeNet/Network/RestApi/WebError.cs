// Stand-in for the publisher SDK (AsmodeeNet REST API): the error a web call answers with.
namespace AsmodeeNet.Network.RestApi
{
    public class WebError
    {
        public readonly int Status;
        public readonly string Message;

        public WebError(int status, string message)
        {
            Status = status;
            Message = message;
        }

        public override string ToString() => $"WebError {Status}: {Message}";
    }
}
