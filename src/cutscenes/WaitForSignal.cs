/*
 * Wraps one signal wait as a command: execution yields the handler's WaitForSignal enumerator for
 * the stored signal name as its single step.
 */
using System.Collections;

using solnerex.core.commands;

namespace cutscenes
{
	public class WaitForSignal : solnerex.core.commands.Command
	{
		private string                    signal;
		private cutscenes.ISignalHandler signalHandler;


		public WaitForSignal(ISignalHandler sHandler, string signal)
		{
			signalHandler = sHandler;

			this.signal = signal;
		}


		protected override IEnumerator execute()
		{
			yield return signalHandler.WaitForSignal(signal);
		}
	}
}
