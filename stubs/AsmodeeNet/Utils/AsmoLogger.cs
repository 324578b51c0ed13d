// Stand-in for the publisher SDK (AsmodeeNet): the SDK's log level.
namespace AsmodeeNet.Utils
{
    public static class AsmoLogger
    {
        public enum Severity
        {
            Info,
            Error
        }

        public static Severity GlobalLogLevel = Severity.Info;
    }
}
