using log4net;
using log4net.Appender;
using log4net.Config;

namespace Logging
{
	/// <summary>
	/// The game's log, written through log4net to the appender it is initialized with.
	/// </summary>
	public static class Debug
	{
		private static readonly ILog log = LogManager.GetLogger(typeof(Debug));

		public static void InitializeLoggerWithOverride(IAppender appender)
		{
			BasicConfigurator.Configure(LogManager.GetRepository(typeof(Debug).Assembly), appender);
		}

		public static void Log(object message) => log.Info(message);

		public static void LogWarning(object message) => log.Warn(message);

		public static void LogError(object message) => log.Error(message);
	}
}
