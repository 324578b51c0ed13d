using System.Collections.Generic;

namespace solnerex.core.commands
{
	/// <summary>
	/// The commands started through CommandUtil.Execute that have not completed yet.
	/// </summary>
	public static class CommandRegistry
	{
		private static readonly List<Command> started = new List<Command>();

		internal static void Add(Command command)
		{
			started.Add(command);
		}

		internal static void Clear()
		{
			started.Clear();
		}

		public static IEnumerable<Command> GetRunningCommands()
		{
			started.RemoveAll(command => command.Completed);
			return started.ToArray();
		}
	}
}
