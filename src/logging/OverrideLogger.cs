using log4net.Appender;
using log4net.Core;

namespace iron.logging
{
	/// <summary>
	/// Sends the game's log4net log to the engine's log, at the matching level.
	/// </summary>
	public class OverrideLogger : AppenderSkeleton
	{
		protected override void Append(LoggingEvent loggingEvent)
		{
			string message = loggingEvent.RenderedMessage;
			if (loggingEvent.Level >= Level.Error)
			{
				UnityEngine.Debug.LogError(message);
			}
			else if (loggingEvent.Level >= Level.Warn)
			{
				UnityEngine.Debug.LogWarning(message);
			}
			else
			{
				UnityEngine.Debug.Log(message);
			}
		}
	}
}
