/*
 * Adapts a plain IEnumerator into an IronMatchCommand that forwards every yielded value and
 * reports a Blocking flag fixed at construction, false by default.
 */
namespace solnerex.core.commands
{
	using Core.Commands;
	using iron.match.commands;
	using System;
	using System.Collections;
	using Canis.commands;
	using Canis.messages;

	public class IronExecuteEnumerator: IronMatchCommand
	{
		private IEnumerator context;
		private bool blocking;

		public IronExecuteEnumerator(IEnumerator context, bool blocking = false)
		{
			if (context == null)
			{
				throw new System.ArgumentNullException();
			}
			this.blocking = blocking;
			this.context = context;
		}

		protected override IEnumerator execute()
		{
			while (context.MoveNext())
			{
				yield return context.Current;
			}

			// Cleared once exhausted, so ToString then prints an empty target.
			this.context = null;
		}

		public override string ToString()
		{
			return string.Format("ExecuteEnumerator for: {0}", this.context);
		}

		public override bool Blocking { get { return this.blocking; } }
	}
}
