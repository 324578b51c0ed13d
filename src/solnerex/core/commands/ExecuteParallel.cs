using System.Collections;
using System.Collections.Generic;

namespace solnerex.core.commands
{
	/// <summary>
	/// Steps every command once a frame until all of them are done.
	/// </summary>
	public class ExecuteParallel : Command
	{
		private readonly List<Command> commands;

		public ExecuteParallel(IEnumerable<Command> commands)
		{
			this.commands = new List<Command>(commands);
		}

		protected override IEnumerator execute()
		{
			var running = new List<Command>(commands);
			while (running.Count > 0)
			{
				running.RemoveAll(command => !command.MoveNext());
				if (running.Count > 0)
				{
					yield return null;
				}
			}
		}
	}
}
