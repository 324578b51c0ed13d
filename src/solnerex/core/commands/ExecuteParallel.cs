using System.Collections;
using System.Collections.Generic;

namespace solnerex.core.commands
{
	/// <summary>
	/// Runs the commands side by side until all of them are done.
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
			yield return commands.Parallel();
		}
	}
}
