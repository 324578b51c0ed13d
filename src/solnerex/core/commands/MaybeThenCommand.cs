using System;
using System.Collections;

namespace solnerex.core.commands
{
	/// <summary>
	/// Runs a MaybeCommand, then its success action, or its OrElse action when it failed.
	/// </summary>
	public class MaybeThenCommand : Command
	{
		private readonly MaybeCommand maybe;
		private readonly Action onSuccess;
		private Action onFailure;

		public MaybeThenCommand(MaybeCommand maybe, Action onSuccess)
		{
			this.maybe = maybe;
			this.onSuccess = onSuccess;
		}

		public MaybeThenCommand OrElse(Action onFailure)
		{
			this.onFailure = onFailure;
			return this;
		}

		protected override IEnumerator execute()
		{
			yield return maybe;
			if (maybe.Succeeded)
			{
				onSuccess?.Invoke();
			}
			else
			{
				onFailure?.Invoke();
			}
		}
	}
}
