/*
 * Copies the given enumerators into a list at construction, then steps each to its end before
 * starting the next, forwarding every yielded value.
 */
namespace solnerex.core.commands
{
	using System.Collections;
	using System.Collections.Generic;
	using System.Linq;
	using iron.match.commands;
	using Logging;
	using UnityEngine;
	using Utils;

	/// <summary>
	///		Executes commands in serial
	/// </summary>
	public class IronMatchExecuteSerial : IronMatchCommand
	{
		private readonly List<IEnumerator> commands;
		private IronMatchCommand command = null;

		public IronMatchExecuteSerial(IEnumerable<IEnumerator> commands)
		{
			this.commands = new List<IEnumerator>(commands);
		}

		public IronMatchExecuteSerial(IEnumerable<IronMatchCommand> commands) : this(commands.Cast<IEnumerator>())
		{}

		/// <summary>
		/// The cast picks the copying constructor; without it this call would resolve to this
		/// constructor itself.
		/// </summary>
		public IronMatchExecuteSerial(params IEnumerator[] commands) : this((IEnumerable<IEnumerator>) commands)
		{ }

		protected override IEnumerator execute()
		{
			for (var i = 0; i < this.commands.Count; i++)
			{
				// Every entry must be an IronMatchCommand, whichever constructor was used, or this
				// cast throws.
				this.command = (IronMatchCommand)this.commands[i];
				while (this.command.MoveNext())
					yield return this.command.Current;
			}
		}

		public override string ToString()
		{
			return string.Format("ExecuteSerial: ({0})", this.commands.JoinString(", "));
		}
		
		/// <summary>
		/// Reads the child now running, so it is only meaningful once execute has started one.
		/// </summary>
		public override bool Blocking { get { return this.command.Blocking; } }
	}
}
