using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace solnerex.core.commands
{
	/// <summary>
	/// Runs the commands side by side, each started delay seconds after the one before, until all of
	/// them are done.
	/// </summary>
	public class ExecuteParallel : Command
	{
		private readonly List<Command> commands;
		private readonly float delay;

		public ExecuteParallel(IEnumerable<Command> commands, float delay = 0f)
		{
			this.commands = new List<Command>(commands);
			this.delay = delay;
		}

		protected override IEnumerator execute()
		{
			var running = new List<Command>();
			int started = 0;
			float nextStart = Time.time;
			while (started < commands.Count || running.Count > 0)
			{
				while (started < commands.Count && Time.time >= nextStart)
				{
					running.Add(commands[started++]);
					nextStart += delay;
				}
				running.RemoveAll(command => !command.MoveNext());
				yield return null;
			}
		}
	}
}
