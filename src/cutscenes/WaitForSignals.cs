/*
 * Waits on several signals at once by wrapping each of the handler's WaitForSignal enumerators in
 * an ExecuteEnumerator and yielding one ExecuteParallel over them.
 */
using System.Collections;
using System.Collections.Generic;

using solnerex.core.commands;

namespace cutscenes
{
	public class WaitForSignals : solnerex.core.commands.Command
	{
		private IEnumerable<string>        signals;
		private cutscenes.ISignalHandler signalHandler;


		public WaitForSignals(ISignalHandler sHandler, IEnumerable<string> signals)
		{
			signalHandler = sHandler;

			this.signals = signals;
		}


		protected override IEnumerator execute()
		{
			// The signal sequence is enumerated here, at execution, not when the command is
			// constructed.
			List<Command> enumerators = new List<Command>();

			foreach (string s in signals)
			{
				enumerators.Add(new ExecuteEnumerator(signalHandler.WaitForSignal(s)));
			}

			yield return new ExecuteParallel(enumerators);
		}
	}
}
