using System;
using System.Collections;
using System.Collections.Generic;

namespace solnerex.core.commands
{
	/// <summary>
	/// A step of work run as an enumerator. Nested enumerators that execute yields are run in
	/// place, so Current is only ever null or an engine yield instruction.
	/// </summary>
	public abstract class Command : IEnumerator
	{
		private readonly Stack<IEnumerator> running = new Stack<IEnumerator>();
		private bool started;

		public bool Completed { get; private set; }

		public object Current { get; private set; }

		protected abstract IEnumerator execute();

		public bool MoveNext()
		{
			if (Completed)
			{
				return false;
			}
			if (!started)
			{
				started = true;
				running.Push(execute());
			}
			while (running.Count > 0)
			{
				IEnumerator top = running.Peek();
				if (!top.MoveNext())
				{
					running.Pop();
					continue;
				}
				if (top.Current is IEnumerator nested)
				{
					running.Push(nested);
					continue;
				}
				Current = top.Current;
				return true;
			}
			Current = null;
			Completed = true;
			return false;
		}

		public void Reset()
		{
			throw new NotSupportedException();
		}
	}
}
